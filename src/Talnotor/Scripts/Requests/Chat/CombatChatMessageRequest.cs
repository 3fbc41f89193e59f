/*
 * Sends the caller's dictionary, wrapped in GSRequestData, as the data attribute of
 * CHAT_SEND_MESSAGE. The global and private message requests build the same event shape.
 */
using System.Collections.Generic;
using Talnotor.Responses.Chat;
using GameSparks.Core;

namespace Talnotor.Requests.Chat
{
    public class CombatChatMessageRequest : TalnotorRequest<ChatSendResponse>
    {
        public CombatChatMessageRequest( IDictionary<string, object> data, System.Action<ChatSendResponse> callback ) :
            base( "CHAT_SEND_MESSAGE", callback )
        {
            request.SetEventAttribute( "data", new GSRequestData( data ) );
        }
    }
}
