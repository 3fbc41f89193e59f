/*
 * Builds MOVE_ROBOT_TO for several robots at once. The whole id list goes under the singular
 * robotId key, and the destination goes as its ESiteType number.
 */
using Talnotor.Extensions;
using Talnotor.Responses;
using System.Collections.Generic;
using Talnotor.DataTemplates;
using System;

namespace Talnotor.Requests
{
    public class MoveRobotToRequest : TalnotorRequest<MoveRobotToResponse>
    {
        public MoveRobotToRequest( List<string> idList, ESiteType destination, Action<MoveRobotToResponse> callback) : base("MOVE_ROBOT_TO", callback)
        {
            request.SetEventAttribute( "robotId", idList );
            request.SetEventAttribute("siteType", (int)destination );
        }
    }
}
