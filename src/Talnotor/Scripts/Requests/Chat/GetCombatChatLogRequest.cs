/*
 * Builds the CHAT_GET_LOG event with a data object of type combat and the given sessionId. The
 * same event serves the global and private logs, told apart by the type value.
 */
using Talnotor.Responses.Chat;
using System;
using GameSparks.Core;
using System.Collections.Generic;

namespace Talnotor.Requests.Chat
{
    public class GetCombatChatLogRequest : TalnotorRequest<GetChatLogResponse>
    {
        public GetCombatChatLogRequest( string sessionId, Action<GetChatLogResponse> callback ) :
            base( "CHAT_GET_LOG", callback )
        {
            var data = new Dictionary<string, object>
            {
                { "type", "combat" },
                { "sessionId", sessionId }
            };
            request.SetEventAttribute( "data", new GSRequestData( data ) );
        }
    }
}
