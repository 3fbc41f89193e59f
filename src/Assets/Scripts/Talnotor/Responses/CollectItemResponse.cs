/*
 * Parses the reply to collecting an item from a map tile into three strings read from the data
 * object: the tile id, the item id and a separate real item id.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace Talnotor.Responses {
	public class CollectItemResponse : TalnotorResponse<CollectItemResponse> {

		public string TileId = string.Empty;
		public string ItemId = string.Empty;
		public string RealItemId = string.Empty;
		public CollectItemResponse() {}

		protected override CollectItemResponse ParseInner(GSData data) {
			base.ParseInner(data);

			var data_data = data.GetGSData("data");

            this.TileId = data_data.GetString("tileId");
            this.ItemId = data_data.GetString("itemId");
            this.RealItemId = data_data.GetString("realItemId");

			return this;
		}
	}
}
