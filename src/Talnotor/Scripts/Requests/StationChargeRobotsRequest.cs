/*
 * Builds STATION_CHARGE_ROBOTS with the robot ids as robotsList and the paying currency as its
 * ECurrencyType number. StationGetPriceRequest uses the same robotsList key.
 */
using GameSparks.Core;
using System;
using Talnotor.Extensions;
using System.Collections.Generic;
using Talnotor.Responses;
using Talnotor.DataTemplates;

namespace Talnotor.Requests
{
    public class StationChargeRobotsRequest : TalnotorRequest<SimpleResponse>
    {
        public StationChargeRobotsRequest( List<string> robotsList, ECurrencyType currencyType, Action<SimpleResponse> callback ) : base( "STATION_CHARGE_ROBOTS", callback )
        {
            request.SetEventAttribute( "robotsList", robotsList );
            request.SetEventAttribute( "currencyType", (int)currencyType );
        }
    }
}
