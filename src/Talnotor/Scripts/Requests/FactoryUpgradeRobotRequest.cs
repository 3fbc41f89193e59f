/*
 * Pairs two robot factory events. FactoryUpgradeRobotRequest sends FACTORY_UPGRADE_ROBOT with
 * robotId and upgradeList, and FactoryEndUpgradeRobotRequest sends FACTORY_END_UPGRADE_ROBOT with
 * robotId alone.
 */
using Talnotor.Extensions;
using Talnotor.Responses;
using System.Collections.Generic;
using System;

namespace Talnotor.Requests
{
    public class FactoryUpgradeRobotRequest : TalnotorRequest<SimpleResponse>
    {
        public FactoryUpgradeRobotRequest( string robotId, List<string> upgradesList, Action<SimpleResponse> callback ) : base("FACTORY_UPGRADE_ROBOT", callback)
        {
            request.SetEventAttribute( "robotId", robotId );
            request.SetEventAttribute( "upgradeList", upgradesList );
        }
    }

    /// <summary>
    /// Takes no upgrade list, only the robot id; its reply is a SimpleResponse, like the start
    /// request's.
    /// </summary>
    public class FactoryEndUpgradeRobotRequest : TalnotorRequest<SimpleResponse>
    {
        public FactoryEndUpgradeRobotRequest( string robotId, Action<SimpleResponse> callback ) : base("FACTORY_END_UPGRADE_ROBOT", callback)
        {
            request.SetEventAttribute( "robotId", robotId );
        }
    }
}
