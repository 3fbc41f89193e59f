/*
 * Builds the STATION_GET_SLOTS_COUNT event, which has no attributes, and parses its reply as a
 * StationSlotsCountResponse.
 */
using GameSparks.Core;
using System;
using Talnotor.Extensions;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class StationGetSlotsCountRequest : TalnotorRequest<StationSlotsCountResponse>
    {
        public StationGetSlotsCountRequest( Action<StationSlotsCountResponse> callback ) : base( "STATION_GET_SLOTS_COUNT", callback )
        {
        }
    }
}
