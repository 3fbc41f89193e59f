/*
 * Builds FRIEND_REM_BLACKLIST for one user id, the counterpart of BlacklistRequest; replies are
 * parsed as FindPlayerResponse.
 */
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    public class WhitelistRequest : TalnotorRequest<FindPlayerResponse>
    {
        public WhitelistRequest( string userId, Action<FindPlayerResponse> callback ) : base( "FRIEND_REM_BLACKLIST", callback )
        {
            request.SetEventAttribute( "userId", userId );
        }
    }
}
