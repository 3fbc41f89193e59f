using UnityEngine;
using Talnotor.Responses;
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;

namespace Talnotor.Responses {
	/// <summary>
	/// Ответ сервера на запрос состояния портала питомника роботов.
	/// </summary>
	public class GetPortalStateResponse : TalnotorResponse<GetPortalStateResponse> {
		public GetPortalStateResponse() { }

		/// <summary>
		/// Флаг, информирующий активирован ли данный портал или нет.
		/// </summary>
		public bool Activated { get; protected set; }
		public bool Locked { get; protected set; }
		public string PortalId { get; protected set; }

		protected override GetPortalStateResponse ParseInner( GSData data ) {
			base.ParseInner( data );

			GSData dataData = data.GetGSData("data");
			// When "data" is absent, all fields keep their defaults (false, false, null).
			if (dataData!=null) {
				Activated = dataData.GetBoolean("active", false);
				Locked = dataData.GetBoolean("locked", false);
				PortalId = dataData.GetString("id");
			}

			return this;
		}
	}
}
