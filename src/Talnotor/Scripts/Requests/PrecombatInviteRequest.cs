/*
 * Builds PRECOMBAT_INVITE with the invitation's ToGSData result attached directly as data, without
 * the GSRequestData wrapping the answer request uses. Replies are SimpleResponse.
 */
using GameSparks.Api.Responses;
using Talnotor.Extensions;
using Talnotor.Helpers;
using System;
using Talnotor.DataTemplates;
using Talnotor.Responses;
using GameSparks.Core;

namespace Talnotor.Requests
{
    public class PrecombatInviteRequest : TalnotorRequest<SimpleResponse>
    {
        public PrecombatInviteRequest( PrecombatInvitationData data, Action<SimpleResponse> callback)
            : base("PRECOMBAT_INVITE", callback)
        {
            request.SetEventAttribute( "data", data.ToGSData() );
        }
    }
}
