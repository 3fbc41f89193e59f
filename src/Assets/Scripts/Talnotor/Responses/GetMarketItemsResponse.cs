/*
 * Parses market items grouped by virtual-goods type, then registers any new in-app purchase ids
 * with the product and purchase managers and starts purchasing setup when it is needed.
 */
using GameSparks.Api.Responses;
using Talnotor.DataTemplates;
using System;
using System.Collections.Generic;
using GameSparks.Core;
using System.Linq;

namespace Talnotor.Responses {

	public class GetMarketItemsResponse : TalnotorResponse<GetMarketItemsResponse> {
		public GetMarketItemsResponse() { }

		public Dictionary<EVGType, List<MarketItem>> Items { get; protected set; }

		protected override GetMarketItemsResponse ParseInner( GSData data ) {
			base.ParseInner( data );

			Items = new Dictionary<EVGType, List<MarketItem>>();

					var items = data.GetGSDataList("data");
					if (items != null) {
						for (int i = 0; i < items.Count; i++) {
							MarketItem mi = MarketItem.Parse(items[i]);
							if (mi != null) {
                                // Items of each type keep the order they arrived in; entries for
                                // which MarketItem.Parse returns null are skipped.
                                if (!Items.ContainsKey(mi.VGType)) {
									Items[mi.VGType] = new List<MarketItem>();
                                }
                                Items[mi.VGType].Add(mi);
                            }
						}
                    }
                

            foreach (var itt in Items) {
                foreach (var item in itt.Value) {
                    if (item is InAppMarketItem) {
                        // The purchase id is chosen for the current platform; an id not yet known
                        // is recorded and raises the flag that asks for purchasing setup.
                        var id = (item as InAppMarketItem).PurchaseId[IAPManager.CurrentPlatform];
                        if (!ProductsManager.Productids.Contains(id)) {
                            ProductsManager.AddProductid(id);
                            IAPManager.IsNeedInit = true;
                        }
                    }
                }
            }

            // Setup runs only when purchasing is not already initialised and the flag is set; the
            // flag is static, so an earlier parse may have raised it.
            if (!IAPManager.Instance.IsInitialized() && IAPManager.IsNeedInit) {
                IAPManager.Instance.InitializePurchasing();
            }
			return this;
		}
	}
}
