/*
 * Builds COOP_DECLINE_INVITATION with the squad id as the data attribute, mirroring the accept
 * request; replies are RawResponse.
 */
using System;
using Talnotor.Responses;

namespace Talnotor.Requests.Coop
{
    public class DeclineSquadInvitationRequest : TalnotorRequest<RawResponse>
    {
        public DeclineSquadInvitationRequest( string squadId, Action<RawResponse> callback ) : base( "COOP_DECLINE_INVITATION", callback )
        {
            request.SetEventAttribute( "data", squadId );
        }
    }
}
