/*
 * Builds MARKET_GET_IAPS, whose type attribute is "nomad" when nomad is true and string.Empty
 * otherwise. Replies are parsed as GetMarketItemsResponse.
 */
using GameSparks.Api.Responses;
using System;
using Talnotor.Responses;
using Talnotor.Extensions;

namespace Talnotor.Requests
{
    public class GetMarketIAPsRequest : TalnotorRequest<GetMarketItemsResponse>
    {
        public GetMarketIAPsRequest( bool nomad, Action<GetMarketItemsResponse> callback) : base("MARKET_GET_IAPS", callback)
        {
            request.SetEventAttribute( "type", !nomad ? string.Empty : "nomad" );
        }
    }
}
