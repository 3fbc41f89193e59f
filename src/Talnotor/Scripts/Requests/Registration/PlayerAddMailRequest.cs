/*
 * Builds PLAYER_ADD_MAIL from the caller's dictionary, wrapped in GSRequestData as data, so the
 * caller supplies every key. Replies are parsed as TypedResponse.
 */
using System.Collections.Generic;
using Talnotor.Responses;
using GameSparks.Core;
using System;

namespace Talnotor.Requests.Registration
{
    public class PlayerAddMailRequest : TalnotorRequest<TypedResponse>
    {

        public PlayerAddMailRequest( IDictionary<string, object> data, Action<TypedResponse> callback ) :
            base( "PLAYER_ADD_MAIL", callback )
        {
            request.SetEventAttribute( "data", new GSRequestData( data ) );
        }
    }
}
