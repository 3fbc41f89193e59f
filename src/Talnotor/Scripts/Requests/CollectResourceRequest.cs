/*
 * Builds COLLECT_RESOURCE with tileId and resourceId, set by chained SetEventAttribute calls on
 * the one request. The reply is parsed as a CollectResourceResponse.
 */
using Talnotor.Extensions;
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    public class CollectResourceRequest : TalnotorRequest<CollectResourceResponse>
    {
        public CollectResourceRequest( string tileId, string resourceId, Action<CollectResourceResponse> callback ) : base( "COLLECT_RESOURCE", callback )
        {
            request.SetEventAttribute( "tileId", tileId )
                .SetEventAttribute( "resourceId", resourceId );
        }
    }
}
