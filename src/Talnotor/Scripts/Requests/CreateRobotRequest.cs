/*
 * Builds CREATE_ROBOT with the element and the robot type, both sent as their enum numbers rather
 * than names; the reply is parsed as a CreateRobotResponse.
 */
using Talnotor.Extensions;
using Talnotor.Responses;
using Talnotor.DataTemplates;
using System;

namespace Talnotor.Requests
{
    public class CreateRobotRequest : TalnotorRequest<CreateRobotResponse>
    {
        public CreateRobotRequest( EElementType robotElement, ERobotType robotType, Action<CreateRobotResponse> callback ) : base("CREATE_ROBOT", callback)
        {
            request.SetEventAttribute( "element", ( int )robotElement )
                .SetEventAttribute( "type", ( int )robotType );
        }
    }
}
