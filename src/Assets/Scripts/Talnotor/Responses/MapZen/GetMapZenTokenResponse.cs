using GameSparks.Api.Responses;
using UnityEngine;
using Talnotor.Extensions.GSHelpers;
using GameSparks.Api.Messages;
using GameSparks.Core;

namespace Talnotor.Responses.MapZen {
	public class GetMapZenTokenResponse : TalnotorResponse<GetMapZenTokenResponse> {
		public GetMapZenTokenResponse() {
            
		}

		public string Token { get; protected set; }
		public string Error { get; protected set; }

		/// <summary>
		/// Token falls back to an empty string when "data" is absent.
		/// </summary>
		protected override GetMapZenTokenResponse ParseInner(GSData data) {
			base.ParseInner(data);
			if (HasErrors) {
                Error = RawResponse.Errors.ToString();
            }
            Token = data.GetString("data", string.Empty);
            return this;
        }
    }
}
