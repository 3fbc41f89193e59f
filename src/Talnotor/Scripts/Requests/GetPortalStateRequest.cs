/*
 * Builds the GET_PORTAL_REQUIREMENTS event, which has no attributes, and parses its reply as a
 * GetPortalStateResponse.
 */
using GameSparks.Api.Responses;
using System;
using Talnotor.Responses;
using Talnotor.Extensions;
using Talnotor.DataTemplates;

namespace Talnotor.Requests
{
    public class GetPortalStateRequest : TalnotorRequest<GetPortalStateResponse>
    {
        public GetPortalStateRequest( Action<GetPortalStateResponse> callback): base("GET_PORTAL_REQUIREMENTS", callback)
        {
        }
    }
}
