/*
 * Builds COLLECT_ITEM with the tile id and the item id, chaining SetEventAttribute on the same
 * request; the reply is parsed as a CollectItemResponse.
 */
using Talnotor.Responses;
using System;
using Talnotor.Extensions;

namespace Talnotor.Requests
{
    public class CollectItemRequest : TalnotorRequest<CollectItemResponse>
    {
        public CollectItemRequest( string tileId, string itemId, Action<CollectItemResponse> callback ) : base("COLLECT_ITEM", callback)
        {
            request.SetEventAttribute( "tileId", tileId ).SetEventAttribute( "itemId", itemId );
        }
    }
}
