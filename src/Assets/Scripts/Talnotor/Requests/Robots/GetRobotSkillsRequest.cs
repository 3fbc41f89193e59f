/*
 * Builds a ROBOT_GET_SKILLS event for one robot; the reply is handed back unparsed as a
 * RawResponse.
 */
using Talnotor.Responses;
using System;
using Talnotor.DataTemplates;
using UnityEngine;

namespace Talnotor.Requests.Robots
{
    public class GetRobotSkillsRequest : TalnotorRequest<RawResponse>
    {
        public GetRobotSkillsRequest(string robotId, bool getFullSkillStructure, Action<RawResponse> callback) : base("ROBOT_GET_SKILLS", callback)
        {
            request.SetEventAttribute("robotId", robotId);
            // The type attribute is "full" for the whole skill structure, otherwise empty.
            request.SetEventAttribute("type", getFullSkillStructure ? "full" : string.Empty);
        }
    }
}
