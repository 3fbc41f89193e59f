/*
 * Builds PLAYER_UPDATE_LOCATION with a location object in which latitude becomes x and longitude
 * becomes y. For example, 12.5 and 45.25 give {x: 12.5, y: 45.25}. Replies are SimpleResponse.
 */
using Talnotor.Extensions;
using System.Collections.Generic;
using Talnotor.Responses;
using GameSparks.Core;
using System;

namespace Talnotor.Requests
{
    public class UpdateLocationRequest : TalnotorRequest<SimpleResponse>
    {
        public UpdateLocationRequest( double latitude, double longtitude, Action<SimpleResponse> callback ): base( "PLAYER_UPDATE_LOCATION", callback )
        {
            var data = new Dictionary<string, object>
            {
                {"x", latitude},
                {"y", longtitude}
            };
            request.SetEventAttribute( "location", new GSRequestData( data ) );
        }
    }
}
