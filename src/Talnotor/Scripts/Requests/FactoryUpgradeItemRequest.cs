/*
 * Holds two factory events for items. FactoryUpgradeItemRequest starts an upgrade with itemId,
 * modId and upgradeList, and FactoryEndUpgradeItemRequest sends FACTORY_END_UPGRADE_ITEM with only
 * modId. Both reply with a SimpleResponse.
 */
using Talnotor.Extensions;
using Talnotor.Responses;
using System.Collections.Generic;
using System;

namespace Talnotor.Requests
{
    public class FactoryUpgradeItemRequest : TalnotorRequest<SimpleResponse>
    {
        public FactoryUpgradeItemRequest( string itemId, string modId, List<string> upgradesList, Action<SimpleResponse> callback )
            : base( "FACTORY_UPGRADE_ITEM", callback )
        {
            request.SetEventAttribute( "itemId", itemId );
            request.SetEventAttribute( "modId", modId );
            request.SetEventAttribute( "upgradeList", upgradesList );
        }
    }
    /// <summary>
    /// Identifies the upgrade by modId alone, with no item id and no upgrade list.
    /// </summary>
    public class FactoryEndUpgradeItemRequest : TalnotorRequest<SimpleResponse>
    {
        public FactoryEndUpgradeItemRequest( string modId, Action<SimpleResponse> callback )
            : base( "FACTORY_END_UPGRADE_ITEM", callback )
        {
            request.SetEventAttribute( "modId", modId );
        }
    }
}
