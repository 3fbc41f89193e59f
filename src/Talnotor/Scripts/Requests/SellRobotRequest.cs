/*
 * Builds SELL_ROBOT with the robot's id as robotId; the result comes back as a SimpleResponse.
 */
using Talnotor.Extensions;
using Talnotor.Responses;
using System;

namespace Talnotor.Requests
{
    public class SellRobotRequest : TalnotorRequest<SimpleResponse>
    {
        public SellRobotRequest( string robotId, Action<SimpleResponse> callback ) : base("SELL_ROBOT", callback)
        {
            request.SetEventAttribute( "robotId", robotId );
        }
    }
}
