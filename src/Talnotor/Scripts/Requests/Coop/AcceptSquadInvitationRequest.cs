/*
 * Builds COOP_ACCEPT_INVITATION, sending the squad id directly as the data attribute; the reply
 * stays a RawResponse.
 */
using System;
using Talnotor.Responses;

namespace Talnotor.Requests.Coop
{
    public class AcceptSquadInvitationRequest : TalnotorRequest<RawResponse>
    {
        public AcceptSquadInvitationRequest( string squadId, Action<RawResponse> callback ) : base( "COOP_ACCEPT_INVITATION", callback )
        {
            request.SetEventAttribute( "data", squadId );
        }
    }
}
