/*
 * Builds UNBAN_CHAT for one user id; as with BanRequest, the reply is parsed as a
 * FindPlayerResponse.
 */
using Talnotor.Extensions;
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    public class UnBanRequest : TalnotorRequest<FindPlayerResponse>
    {
        public UnBanRequest( string userId, Action<FindPlayerResponse> callback ) : base( "UNBAN_CHAT", callback )
        {
            request.SetEventAttribute( "userId", userId );
        }
    }
}
