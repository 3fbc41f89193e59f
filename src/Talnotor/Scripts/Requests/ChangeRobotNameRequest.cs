/*
 * Builds the ROBOT_SET_NAME event with the robot's id as robotId and the new name as name; the
 * answer is a SimpleResponse.
 */
using System;
using Talnotor.Responses;

namespace Talnotor.Requests
{
    public class ChangeRobotNameRequest : TalnotorRequest<SimpleResponse>
    {
        public ChangeRobotNameRequest( string id, string name, Action<SimpleResponse> callback ) : base( "ROBOT_SET_NAME", callback )
        {
            request.SetEventAttribute( "robotId", id );
            request.SetEventAttribute( "name", name );
        }
    }
}
