/*
 * Builds CREATE_PVP_BATTLE with the battle mode as its enum number and the ids of the chosen
 * robots; the reply is a SimpleResponse.
 */
using GameSparks.Api.Responses;
using Talnotor.Extensions;
using System.Collections.Generic;
using System;
using Talnotor.DataTemplates;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class CreatePvPRequest : TalnotorRequest<SimpleResponse>
    {
        public CreatePvPRequest( ERTBattleMode mode, IEnumerable<string> robots, Action<SimpleResponse> callback)
            : base("CREATE_PVP_BATTLE", callback)
        {
            request.SetEventAttribute( "mode", ( int )mode );
            // Copies any IEnumerable into a List, enumerating it once here, before it is attached.
            request.SetEventAttribute( "robots", new List<string>( robots ) );
        }
    }
}
