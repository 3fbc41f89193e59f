/*
 * Builds CHAT_GET_LOG with a data object holding radius, type global and date, with radius and
 * date sent exactly as passed. Replies are parsed as GetChatLogResponse, the same type the combat
 * and private log requests use.
 */
using Talnotor.Responses.Chat;
using System;
using GameSparks.Core;
using System.Collections.Generic;

namespace Talnotor.Requests.Chat
{
    public class GetGlobalChatLogRequest : TalnotorRequest<GetChatLogResponse>
    {

        public GetGlobalChatLogRequest( int radius, long date, Action<GetChatLogResponse> callback ) :
            base( "CHAT_GET_LOG", callback )
        {
            var data = new Dictionary<string, object>
            {
                { "radius", radius },
                { "type", "global" },
                { "date", date }
            };
            request.SetEventAttribute( "data", new GSRequestData( data ) );
        }
    }
}
