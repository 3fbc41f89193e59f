/*
 * Builds STATION_GET_PRICE for the robot ids under robotsList. The reply is parsed as
 * GetPriceResponse, the type the factory price request also uses.
 */
using GameSparks.Core;
using System;
using Talnotor.Extensions;
using System.Collections.Generic;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class StationGetPriceRequest : TalnotorRequest<GetPriceResponse>
    {
        public StationGetPriceRequest( List<string> robotsList, Action<GetPriceResponse> callback ) : base( "STATION_GET_PRICE", callback )
        {
            request.SetEventAttribute( "robotsList", robotsList );
        }
    }
}
