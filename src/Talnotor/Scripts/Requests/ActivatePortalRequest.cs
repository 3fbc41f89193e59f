/*
 * Builds the ACTIVATE_PORTAL event with no attributes; the callback receives a SimpleResponse once
 * SendRequest runs.
 */
using GameSparks.Api.Responses;
using System;
using Talnotor.Responses;
using Talnotor.Extensions;

namespace Talnotor.Requests
{
    public class ActivatePortalRequest : TalnotorRequest<SimpleResponse>
    {
        public ActivatePortalRequest( Action<SimpleResponse> callback): base("ACTIVATE_PORTAL", callback)
        {
        }
    }
}
