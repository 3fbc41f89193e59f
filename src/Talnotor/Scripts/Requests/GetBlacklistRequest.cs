/*
 * Builds the FRIEND_GET_BLACKLIST event, which has no attributes, and parses its reply as a
 * FindPlayerResponse.
 */
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    public class GetBlacklistRequest : TalnotorRequest<FindPlayerResponse>
    {
        public GetBlacklistRequest( Action<FindPlayerResponse> callback ) : base( "FRIEND_GET_BLACKLIST", callback )
        {
        }
    }
}
