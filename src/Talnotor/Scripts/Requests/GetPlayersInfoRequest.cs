/*
 * Builds GET_PLAYERS_INFO with the list of ids as data. The callback may be left out, because
 * SetCallback ignores null.
 */
using Talnotor.Responses;
using System;
using System.Collections.Generic;

namespace Talnotor.Requests
{
    public class GetPlayersInfoRequest : TalnotorRequest<GetPlayersInfoResponse>
    {
        public GetPlayersInfoRequest( List<string> usersId, Action<GetPlayersInfoResponse> callback = null ) : base( "GET_PLAYERS_INFO", callback )
        {
            request.SetEventAttribute( "data", usersId );
        }
    }
}
