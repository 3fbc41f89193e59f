/*
 * Sends TUTOR_CATCH_ROBOT with the chosen element; the enum member name is lower-cased, so the
 * server receives text rather than a number.
 */
using Talnotor.DataTemplates;
using Talnotor.Responses;
using System;

namespace Talnotor.Requests.Tutorial {
	public class CatchFirstRobotRequest : TalnotorRequest<SimpleResponse> {
		public CatchFirstRobotRequest(EElementType element, Action<SimpleResponse> callback) : base("TUTOR_CATCH_ROBOT", callback) {
			request.SetEventAttribute("element", element.ToString().ToLower());
		}
	}
}
