/*
 * Builds CREATE_SPARRING_BATTLE with the caller's list of robot ids attached as robots, answered
 * by a SimpleResponse.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class CreateSparringRequest : TalnotorRequest<SimpleResponse>
    {
        public CreateSparringRequest( List<string> robots, Action<SimpleResponse> callback ) : base("CREATE_SPARRING_BATTLE", callback)
        {
            request.SetEventAttribute( "robots", robots );
        }
    }
}
