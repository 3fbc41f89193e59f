/*
 * Builds FIND_PLAYER, searching by the text sent as displayName; the results are parsed as a
 * FindPlayerResponse.
 */
using System;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class FindPlayerRequest : TalnotorRequest<FindPlayerResponse>
    {
        public FindPlayerRequest( string findName, Action<FindPlayerResponse> callback): base("FIND_PLAYER", callback)
        {
            request.SetEventAttribute("displayName", findName);
        }
    }
}
