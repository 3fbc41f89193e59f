/*
 * Builds a ROBOT_GET_SKILLTREE event for the robot named by robotId, whose reply is parsed as a
 * GetSkillTreeResponse.
 */
using Talnotor.Responses;
using System;

namespace Talnotor.Requests {
	public class GetSkillTreeRequest : TalnotorRequest<Talnotor.Responses.GetSkillTreeResponse> {
		public GetSkillTreeRequest(string robotId, Action<Talnotor.Responses.GetSkillTreeResponse> callback) : base("ROBOT_GET_SKILLTREE", callback) {
			request.SetEventAttribute("robotId", robotId);
        }
    }
}
