/*
 * Builds BUY_MARKET_ITEM with the item id, the count and the currency as its ECurrencyType number,
 * all chained onto one request. The reply is a SimpleResponse.
 */
using Talnotor.DataTemplates;
using GameSparks.Api.Responses;
using System;
using Talnotor.Responses;
using Talnotor.Extensions;

namespace Talnotor.Requests
{
    public class GetBuyMarketItem : TalnotorRequest<SimpleResponse>
    {
        public GetBuyMarketItem( string itemId, int count, ECurrencyType currency, Action<SimpleResponse> callback): base("BUY_MARKET_ITEM", callback)
        {
            request.SetEventAttribute("itemId", itemId).SetEventAttribute("count", count)
                .SetEventAttribute("currency", (int)currency);
        }
    }
}
