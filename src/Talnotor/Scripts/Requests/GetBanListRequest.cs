/*
 * Builds the BAN_LIST event, which has no attributes; the list comes back parsed as a
 * FindPlayerResponse.
 */
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    public class GetBanListRequest : TalnotorRequest<FindPlayerResponse>
    {
        public GetBanListRequest( Action<FindPlayerResponse> callback ) : base( "BAN_LIST", callback )
        {
        }
    }
}
