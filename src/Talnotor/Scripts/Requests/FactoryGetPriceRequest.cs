/*
 * Asks FACTORY_GET_PRICE to price a list of upgrades, sent as upgradeList, for a target kind sent
 * as its EUpgradeTarget number. Replies are parsed as GetPriceResponse.
 */
using System.Collections.Generic;
using System;
using Talnotor.DataTemplates;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class FactoryGetPriceRequest : TalnotorRequest<GetPriceResponse>
    {
        public FactoryGetPriceRequest( List<string> upgradesList, EUpgradeTarget type, Action<GetPriceResponse> callback ) : base( "FACTORY_GET_PRICE", callback )
        {
            request.SetEventAttribute( "upgradeList", upgradesList );
            request.SetEventAttribute( "type", ( int )type );
        }
    }
}
