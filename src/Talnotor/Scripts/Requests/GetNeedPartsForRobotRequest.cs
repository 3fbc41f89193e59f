/*
 * Builds GET_NEED_PARTS_FOR_ROBOT, sending element and type as enum numbers under the same keys
 * CreateRobotRequest uses. Replies are parsed as GetNeedPartsForRobotResponse.
 */
using Talnotor.Extensions;
using Talnotor.Responses;
using Talnotor.DataTemplates;
using System;

namespace Talnotor.Requests
{
    public class GetNeedPartsForRobotRequest : TalnotorRequest<GetNeedPartsForRobotResponse>
    {
        public GetNeedPartsForRobotRequest( EElementType robotElement, ERobotType robotType, Action<GetNeedPartsForRobotResponse> callback ) : base("GET_NEED_PARTS_FOR_ROBOT", callback)
        {
            request.SetEventAttribute( "element", ( int )robotElement )
                .SetEventAttribute( "type", ( int )robotType );
        }
    }
}
