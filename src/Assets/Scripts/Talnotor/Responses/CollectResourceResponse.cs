/*
 * Parses the reply to collecting a resource on a map tile: the tile and resource ids as strings,
 * and the collected flag, respawn time, daily resources and count as nullable values.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace Talnotor.Responses {
	public class CollectResourceResponse : TalnotorResponse<CollectResourceResponse> {
		public CollectResourceResponse() {
            
		}

		public string TileId = string.Empty;
		public string ResId = string.Empty;
		/// <summary>
		/// These fields are nullable and take the getters' results directly, so an absent value
		/// stays null rather than becoming false or zero.
		/// </summary>
		public bool? Collected = null;
		public long? RespawnTime = null;
		public long? DailyResources = null; 
		public long? Count = null;
		protected override CollectResourceResponse ParseInner(GSData data) {
			base.ParseInner(data);

			var data_data = data.GetGSData("data");

            TileId = data_data.GetString("tileId");
			ResId = data_data.GetString("resourceId");
			Collected = data_data.GetBoolean("collected");
			RespawnTime = data_data.GetLong("respawnTime");
			DailyResources = data_data.GetLong("dailyResources");
			Count = data_data.GetLong("count");

			return this;
		}
	}
}
