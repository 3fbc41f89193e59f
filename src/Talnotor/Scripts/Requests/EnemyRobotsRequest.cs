/*
 * Builds GET_ENEMY_ROBOTS for one object on one tile, sending tileId and objectId; the reply is
 * parsed as an EnemyRobotsResponse.
 */
using System;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class EnemyRobotsRequest : TalnotorRequest<EnemyRobotsResponse>
    {
        public EnemyRobotsRequest( string tileId, string objectId, Action<EnemyRobotsResponse> callback ) : base("GET_ENEMY_ROBOTS", callback)
        {
            request.SetEventAttribute( "tileId", tileId ).SetEventAttribute( "objectId", objectId );
        }
    }
}
