/*
 * Defines two robot event requests keyed by robotId: one asks for XP stats through
 * ROBOT_GET_XP_STATS, the other upgrades one skill through ROBOT_UPGRADE_SKILL and gets back a
 * SimpleResponse.
 */
using System;
using Talnotor.DataTemplates;
using Talnotor.Responses.Robots;

namespace Talnotor.Requests.Robots
{
    public class GetXPStats : TalnotorRequest<GetXPStatsResponse>
    {
        public GetXPStats(string robotId, Action<GetXPStatsResponse> callback) : base("ROBOT_GET_XP_STATS", callback)
        {
            request.SetEventAttribute("robotId", robotId);
        }
    }
 
    public class UpgradeSkillRequest : TalnotorRequest<Responses.SimpleResponse>
    {
        /// <summary>
        /// The callback is optional and defaults to null; both ids are sent as given.
        /// </summary>
        public UpgradeSkillRequest(string robotId, string skillId, Action<Responses.SimpleResponse> callback = null) : base("ROBOT_UPGRADE_SKILL", callback)
        {
            request.SetEventAttribute("robotId", robotId);
            request.SetEventAttribute("skillId", skillId);
        }
    }
}
