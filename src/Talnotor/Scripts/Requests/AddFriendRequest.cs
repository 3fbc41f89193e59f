/*
 * Builds the FRIEND_OFFER_FRIENDSHIP event, carrying the target player's id under userId and
 * replying with a SimpleResponse.
 */
using System;
using Talnotor.Responses;
using Talnotor.Extensions;

namespace Talnotor.Requests
{
    public class AddFriendRequest : TalnotorRequest<SimpleResponse>
    {
        public AddFriendRequest( string userId, Action<SimpleResponse> callback): base("FRIEND_OFFER_FRIENDSHIP", callback)
        {
            request.SetEventAttribute("userId", userId);
        }
    }
}
