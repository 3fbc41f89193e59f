/*
 * Builds FRIEND_DECLINE_FRIENDSHIP carrying the other player's id as userId, the counterpart of
 * the accept request; replies are SimpleResponse.
 */
using System;
using Talnotor.Responses;
using Talnotor.Extensions;

namespace Talnotor.Requests
{
    public class DeclineFriendRequest : TalnotorRequest<SimpleResponse>
    {
        public DeclineFriendRequest( string userId, Action<SimpleResponse> callback ) : base( "FRIEND_DECLINE_FRIENDSHIP", callback )
        {
            request.SetEventAttribute( "userId", userId );
        }
    }
}
