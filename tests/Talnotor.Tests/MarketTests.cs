using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using GameSparksHost;
using Talnotor.DataTemplates;
using Talnotor.Play;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Talnotor.Tests
{
    // Market and inventory (jobs 29-34): Data/GET_SHOP_ITEMS.json (weapons Laser 120, Plasma_gun 300; parts fire_head,
    // fire_body, water_head, space_core), MARKET_GET_IAPS.json (nova_pack, nova_chest, utri_pack), AccountDetails.json items.
    public class MarketTests
    {
        static GSData Last(string key)
        {
            return Server.Received.Last(r => r.Key == key).Data;
        }

        static int After(string first, string then)
        {
            int at = Server.Received.ToList().FindLastIndex(r => r.Key == first);
            return Server.Received.Skip(at + 1).Count(r => r.Key == then);
        }

        static string Shop(string tab = null)
        {
            Run.World();
            string shop = Run.Do("click shopButton");
            return tab == null ? shop : Run.Do("click " + tab);
        }

        [Fact]
        public void ShopListsWeaponsShowsItemDetailsAndGoesBack()
        {
            string shop = Shop();
            Assert.Contains("weapon.laser.name", shop);
            Assert.Contains("weapon.plasma_gun.name", shop);
            Assert.Contains("300", shop);
            Assert.Contains("pwr.shield.name", Run.Do("click Power-ups"));
            Assert.Contains("inpwr.repair_kit.name", Run.Do("click Instants"));

            string info = Run.Do("click Cell 0");
            Assert.Contains("[btn] Buy", info);
            Assert.DoesNotContain("Power-ups", info);
            Assert.Contains("inpwr.repair_kit.name", Run.Do("click backButton"));
            Assert.Contains("Power-ups", Run.Do("screen"));
        }

        [Fact]
        public void BuyingAPartPaysInNovasAndRefreshesTheBalance()
        {
            Assert.Contains("robopart.space_core.name", Shop("Parts"));
            Assert.Contains("robopart.fire_body.description", Run.Do("click Cell 1"));
            Assert.Contains("screen.shop.purchase_success.message", Run.Do("click btn"));
            GSData buy = Last("BUY_MARKET_ITEM");
            Assert.Equal("fire_body", buy.GetString("itemId"));
            Assert.Equal(1, buy.GetInt("count"));
            Assert.Equal((int)ECurrencyType.Nova, buy.GetInt("currency"));
            Assert.Equal(1, After("BUY_MARKET_ITEM", "PLAYER_CHECK_BALANCE"));
            Assert.Equal(1, After("BUY_MARKET_ITEM", "AccountDetails"));
        }

        [Fact]
        public void RefusedOrFailedPartPurchaseShowsTheFailPopup()
        {
            Shop("Parts");
            Run.Do("click Space");
            Run.Do("click Cell 0");
            string refused = Run.Do("click btn");
            Assert.Equal("space_core", Last("BUY_MARKET_ITEM").GetString("itemId"));
            Assert.Contains("screen.shop.purchase_fail.message", refused);
            Assert.Equal(0, After("BUY_MARKET_ITEM", "PLAYER_CHECK_BALANCE"));

            Run.Do("click button");
            Server.Answer("BUY_MARKET_ITEM", "{\"error\":{\"itemId\":\"UNKNOWN\"}}");
            Assert.Contains("screen.shop.purchase_fail.message", Run.Do("click btn"));
        }

        [Fact]
        public void InAppPacksShowStorePricesAndPurchasesAreAnsweredUnpaid()
        {
            string novas = Shop("Novas");
            Assert.Contains("inapps.nova_chest.title", novas);
            Assert.Equal(2, novas.Split("$0.99").Length - 1);
            Assert.DoesNotContain("utri_pack", novas);
            Assert.Contains("inapps.utri_pack.title", Run.Do("click Resources"));

            Run.Do("click Cell 0");
            Assert.Contains("screen.shop.purchase_fail.message", Run.Do("click btn"));
            Assert.DoesNotContain(Server.Received, r => r.Key == "GooglePlayBuyGoods");
        }

        [Fact]
        public void PaidInAppPurchaseIsValidatedByTheServer()
        {
            Shop("Novas");
            Run.Do("click Cell 1");
            UnityPurchasing.HostPaid = true;
            try
            {
                Assert.Contains("screen.shop.purchase_success.message", Run.Do("click btn"));
                GSData receipt = Last("GooglePlayBuyGoods");
                Assert.Contains("com.talnotor.nova1200", receipt.GetString("signedData"));
                Assert.StartsWith("signature-", receipt.GetString("signature"));

                Run.Do("click button");
                Server.Answer("GooglePlayBuyGoods", "{\"error\":{\"verificationError\":1}}");
                Assert.Contains("screen.shop.purchase_fail.message", Run.Do("click btn"));
            }
            finally
            {
                UnityPurchasing.HostPaid = false;
            }
        }

        [Fact]
        public void BalanceFillsTheCurrencyPanelAndThePricePopupAnswersItsButtons()
        {
            string world = Run.World();
            Assert.Contains("500\n120\n80\n40\n10\n", world);

            var price = new Dictionary<ECurrencyType, int> { { ECurrencyType.Nova, 1500 }, { ECurrencyType.Utri, 0 },
                { ECurrencyType.Amel, 20 }, { ECurrencyType.Onry, 0 }, { ECurrencyType.Drec, 3 } };
            var answers = new List<bool>();
            ScreensManager.ShowPricePopup("Upgrade", "Pay for it?", price, answers.Add, ScreensManager.EPopupLayer.UI, "Pay", "Later");
            string popup = Run.Do("screen");
            Assert.Contains("1 500\n0\n20\n0\n3\n[firstBtn] Pay\n[secondBtn] Later", popup);
            Run.Do("click firstBtn");
            ScreensManager.ShowPricePopup("Upgrade", "Pay for it?", price, answers.Add);
            Assert.DoesNotContain("Pay for it?", Run.Do("click secondBtn"));
            Assert.Equal(new[] { true, false }, answers);
        }

        [Fact]
        public void InventoryShowsItemsByCategoryWithDetails()
        {
            Run.World();
            Run.Do("click mapProfileButton");
            Assert.Contains("No items", Run.Do("click inventoryButton"));
            string parts = Run.Do("click Parts");
            Assert.Contains("robopart.water_head.name\nX1", parts);
            Assert.Contains("robopart.fire_head.description", parts);
            Assert.DoesNotContain("X2", Run.Do("click Water"));
            Assert.Contains("No items", Run.Do("click Air"));

            string weapons = Run.Do("click Weapons");
            Assert.Contains("weapon.laser.battle_description / weapon.extra_description", weapons);
            Assert.Contains("inpwr.repair_kit.battle_description", Run.Do("click Instants"));
        }

        [Fact]
        public void InventoryReopensOnItsPowerUpTab()
        {
            Run.World();
            Run.Do("open InventoryScreen");
            Assert.Contains("pwr.shield.description", Run.Do("click Powerups"));
            Run.Do("click backButton");
            string again = Run.Do("open InventoryScreen");
            Assert.Contains("pwr.shield.description", again);
            Assert.Contains("[Powerups] Power-ups\n  (selected)", again);
        }

        [Fact]
        public void ArtifactsGalleryScrollsWithinItsEnds()
        {
            Run.World();
            Assert.Contains("Nova crystal", Run.Do("open ArtifactGalleryScreen"));
            var scroll = (ScrollRect)Inspector.Get(Object.FindObjectOfType<ArtifactsGalleryScreen>(), "sr");
            Run.Do("click rightButton");
            Assert.Equal(0.375f, scroll.horizontalNormalizedPosition, 3);
            Run.Do("click rightButton");
            Run.Do("click rightButton");
            Assert.Equal(1f, scroll.horizontalNormalizedPosition, 3);
            Run.Do("click leftButton");
            Assert.Equal(0.625f, scroll.horizontalNormalizedPosition, 3);
        }
    }
}
