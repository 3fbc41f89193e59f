/*
 * Sends the app version in a VERSION_CHECK event and overrides Type so this request reports itself
 * as Special.
 */
using Talnotor.Responses;
using Talnotor.Responses.Service;
using System;
using GameSparks.Api.Messages;

namespace Talnotor.Requests.Service {
	public class CheckVersionRequest : TalnotorRequest<CheckVersionResponse> {
		public CheckVersionRequest(string appVersion, Action<CheckVersionResponse> callback) : base ("VERSION_CHECK", callback) {
			request.SetEventAttribute("appVersion", appVersion);
		}

		public override ERequestType Type {
			get {
				return ERequestType.Special;
			}
		}
	}
}
