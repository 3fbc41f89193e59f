/*
 * Builds the FRIEND_ADD_BLACKLIST event for one user id, and the reply is parsed as a
 * FindPlayerResponse.
 */
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    public class BlacklistRequest : TalnotorRequest<FindPlayerResponse>
    {
        public BlacklistRequest( string userId, Action<FindPlayerResponse> callback ) : base( "FRIEND_ADD_BLACKLIST", callback )
        {
            request.SetEventAttribute( "userId", userId );
        }
    }
}
