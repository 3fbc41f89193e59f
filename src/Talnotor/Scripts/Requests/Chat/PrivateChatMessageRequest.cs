/*
 * Puts the caller's dictionary, wrapped in GSRequestData, under data on CHAT_SEND_MESSAGE. It is
 * built exactly like the combat and global message requests, so the dictionary decides what is
 * sent.
 */
using System.Collections.Generic;
using Talnotor.Responses.Chat;
using GameSparks.Core;

namespace Talnotor.Requests.Chat
{
    public class PrivateChatMessageRequest : TalnotorRequest<ChatSendResponse>
    {
        public PrivateChatMessageRequest( IDictionary<string, object> data, System.Action<ChatSendResponse> callback ) :
            base( "CHAT_SEND_MESSAGE", callback )
        {
            request.SetEventAttribute( "data", new GSRequestData( data ) );
        }
    }
}
