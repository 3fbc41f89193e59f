/*
 * Builds GET_TILES_FOR_REGION from two corners, each sent as its own object with x and y. For
 * example, leftDown (10, 20) and rightTop (30, 40) give leftDown {x: 10, y: 20} and rightTop {x:
 * 30, y: 40}.
 */
using System;
using Talnotor.Responses;
using UnityEngine;
using GameSparks.Core;
using Talnotor.Extensions;

namespace Talnotor.Requests
{
    public class TilesForRegionRequest : TalnotorRequest<TilesForRegionResponse>
    {
        public TilesForRegionRequest( Vector2 leftDownPos, Vector2 rightTopPos, Action<TilesForRegionResponse> callback ) : base( "GET_TILES_FOR_REGION", callback)
        {
            request.SetEventAttribute( "leftDown", new GSRequestData()
                .AddNumber( "x", leftDownPos.x )
                .AddNumber( "y", leftDownPos.y ) ).
                SetEventAttribute( "rightTop", new GSRequestData()
                .AddNumber( "x", rightTopPos.x ).AddNumber( "y", rightTopPos.y ) );
        }
    }
}
