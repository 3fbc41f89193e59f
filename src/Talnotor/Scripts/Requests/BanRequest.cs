/*
 * Builds the BAN_CHAT event for one user id; the reply is parsed as a FindPlayerResponse.
 */
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    public class BanRequest : TalnotorRequest<FindPlayerResponse>
    {
        public BanRequest( string userId, Action<FindPlayerResponse> callback ) : base( "BAN_CHAT", callback )
        {
            request.SetEventAttribute( "userId", userId );
        }
    }
}
