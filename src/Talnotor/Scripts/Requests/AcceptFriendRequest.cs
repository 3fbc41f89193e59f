/*
 * Builds the FRIEND_ACCEPT_FRIENDSHIP event, sending the other player's id as userId; the reply is
 * parsed as a SimpleResponse.
 */
using System;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class AcceptFriendRequest : TalnotorRequest<SimpleResponse>
    {
        public AcceptFriendRequest( string userId, Action<SimpleResponse> callback): base("FRIEND_ACCEPT_FRIENDSHIP", callback)
        {
            request.SetEventAttribute("userId", userId);
        }
    }
}
