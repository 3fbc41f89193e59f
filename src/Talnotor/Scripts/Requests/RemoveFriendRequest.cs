/*
 * Builds FRIEND_REMOVE for several players at once, sending the id list under the singular userId
 * key; replies are SimpleResponse.
 */
using System;
using Talnotor.Responses;
using Talnotor.Extensions;
using System.Collections.Generic;

namespace Talnotor.Requests
{
    public class RemoveFriendRequest : TalnotorRequest<SimpleResponse>
    {
        public RemoveFriendRequest( List<string> usersId, Action<SimpleResponse> callback) : base("FRIEND_REMOVE", callback)
        {
            request.SetEventAttribute("userId", usersId);
        }
    }
}
