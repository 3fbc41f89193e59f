/*
 * Builds the GET_SHOP_ITEMS event, which has no attributes; its reply shares
 * GetMarketItemsResponse with the IAP request.
 */
using GameSparks.Api.Responses;
using System;
using Talnotor.Responses;
using Talnotor.Extensions;

namespace Talnotor.Requests
{
    public class GetMarketItemsRequest : TalnotorRequest<GetMarketItemsResponse>
    {
        public GetMarketItemsRequest( Action<GetMarketItemsResponse> callback): base("GET_SHOP_ITEMS", callback)
        {
        }
    }
}
