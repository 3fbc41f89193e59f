/*
 * Builds CHAT_GET_LOG with a data object of type private, the receiver id and the date as passed.
 * The reply is parsed as GetChatLogResponse, like the combat and global log requests.
 */
using Talnotor.Responses.Chat;
using System;
using GameSparks.Core;
using System.Collections.Generic;

namespace Talnotor.Requests.Chat
{
    public class GetPrivateChatLogRequest : TalnotorRequest<GetChatLogResponse>
    {
        public GetPrivateChatLogRequest( string receiver, long date, Action<GetChatLogResponse> callback ) :
            base( "CHAT_GET_LOG", callback )
        {
            var data = new Dictionary<string, object>
            {
                { "type", "private" },
                { "receiver", receiver },
                { "date", date }
            };
            request.SetEventAttribute( "data", new GSRequestData( data ) );
        }
    }
}
