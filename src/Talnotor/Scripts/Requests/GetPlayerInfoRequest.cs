/*
 * Builds GET_PLAYER_INFO for one userId. The Obsolete attribute makes every use raise a compiler
 * warning that points to GetPlayersInfoRequest.
 */
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    [Obsolete( "This request should not be used anymore. Use GetPlayersInfoRequest instead" )]
    public class GetPlayerInfoRequest : TalnotorRequest<GetPlayerInfoResponse>
    {
        public GetPlayerInfoRequest( string userId, Action<GetPlayerInfoResponse> callback) : base("GET_PLAYER_INFO", callback)
        {
            request.SetEventAttribute( "userId", userId );
        }
    }
}
