/*
 * Builds FACTORY_UPGRADE_PLAYER with only the chosen upgrade ids under upgradeList. Unlike the
 * robot and item variants, it names no target id.
 */
using Talnotor.Extensions;
using Talnotor.Responses;
using System.Collections.Generic;
using System;

namespace Talnotor.Requests
{
    public class FactoryUpgradePlayerRequest : TalnotorRequest<SimpleResponse>
    {
        public FactoryUpgradePlayerRequest( List<string> upgradesList, Action<SimpleResponse> callback ) : base("FACTORY_UPGRADE_PLAYER", callback)
        {
            request.SetEventAttribute( "upgradeList", upgradesList );
        }
    }
}
