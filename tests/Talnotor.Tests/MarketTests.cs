/*
 * Drives the shop, in-app purchases, the currency panel, the price popup, the inventory and the
 * artifact gallery through text commands, then checks the returned screen text and the requests
 * logged in Server.Received. The helpers Last and After read that log, and Shop starts the world
 * and opens the shop, optionally on one tab. Some tests swap a server answer before the screen
 * asks for it, through PlayerTests.World or Server.Answer, or reach private fields with Inspector.
 * PaidInAppPurchaseIsValidatedByTheServer sets the static UnityPurchasing.HostPaid and clears it
 * in finally, since that flag outlives the test.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using GameSparksHost;
using Talnotor.DataTemplates;
using Talnotor.Play;
using UnityEngine.Purchasing;
using Xunit;

namespace Talnotor.Tests
{
    // Market and inventory (jobs 29-34): Data/GET_SHOP_ITEMS.json (weapons Laser 120, Plasma_gun 300; parts fire_head,
    // fire_body, water_head, space_core), MARKET_GET_IAPS.json (nova_pack, nova_chest, utri_pack), AccountDetails.json items.
    public class MarketTests
    {
        static GSData Last(string key)
        {
            // LINQ Last with a predicate throws when no request with this key was logged, so a
            // missing request fails the test here.
            return Server.Received.Last(r => r.Key == key).Data;
        }

        /// <summary>
        /// Counts requests keyed then that were logged after the newest request keyed first.
        /// </summary>
        static int After(string first, string then)
        {
            // FindLastIndex gives -1 when first was never sent, so Skip(0) then counts every then
            // request in the log; e.g. log [A, B, A, C, B] with first A and then B gives at 2,
            // skips 3 and counts 1.
            int at = Server.Received.ToList().FindLastIndex(r => r.Key == first);
            return Server.Received.Skip(at + 1).Count(r => r.Key == then);
        }

        static string Shop(string tab = null)
        {
            Run.World();
            string shop = Run.Do("click shopButton");
            // With no tab this returns the text shown after clicking shopButton; otherwise it
            // returns the text after clicking the tab.
            return tab == null ? shop : Run.Do("click " + tab);
        }

        [Fact]
        public void ShopListsWeaponsShowsItemDetailsAndGoesBack()
        {
            string shop = Shop();
            Assert.Contains("Laser", shop);
            Assert.Contains("Plasma gun", shop);
            Assert.Contains("300", shop);
            Assert.Contains("Shield", Run.Do("click Power-ups"));
            Assert.Contains("Repair kit", Run.Do("click Instants"));

            // The item detail view replaces the tab bar, so "Power-ups" is absent; backButton
            // returns to the Instants list that was open before.
            string info = Run.Do("click Cell 0");
            Assert.Contains("[btn] Buy", info);
            Assert.DoesNotContain("Power-ups", info);
            Assert.Contains("Repair kit", Run.Do("click backButton"));
            Assert.Contains("Power-ups", Run.Do("screen"));
        }

        [Fact]
        public void BuyingAPartPaysInNovasAndRefreshesTheBalance()
        {
            Assert.Contains("Space core", Shop("Parts"));
            Assert.Contains("Body of a fire robot.", Run.Do("click Cell 1"));
            Assert.Contains("Purchase complete.", Run.Do("click btn"));
            // The buy is for one fire_body in Nova, the second cell of the Parts tab.
            GSData buy = Last("BUY_MARKET_ITEM");
            Assert.Equal("fire_body", buy.GetString("itemId"));
            Assert.Equal(1, buy.GetInt("count"));
            Assert.Equal((int)ECurrencyType.Nova, buy.GetInt("currency"));
            // Exactly one balance check and one AccountDetails request must follow the buy, so the
            // shown balance is refreshed once.
            Assert.Equal(1, After("BUY_MARKET_ITEM", "PLAYER_CHECK_BALANCE"));
            Assert.Equal(1, After("BUY_MARKET_ITEM", "AccountDetails"));
        }

        [Fact]
        public void ShownPricesAreTheNovaPricesThatTheBuyPays()
        {
            // Each item has two prices under keys 1 and 6; the screens must show only 135 and 210,
            // and the buy must carry the Nova currency.
            PlayerTests.World("GET_SHOP_ITEMS", "{\"scriptData\":{\"response\":{\"data\":["
                + "{\"itemId\":\"Laser\",\"name\":\"Laser\",\"vgType\":5,\"dmgWeapon\":[10,14],\"price\":[{\"key\":1,\"value\":135},{\"key\":6,\"value\":97}]},"
                + "{\"itemId\":\"fire_body\",\"name\":\"Fire body\",\"vgType\":1,\"element\":1,\"price\":[{\"key\":1,\"value\":210},{\"key\":6,\"value\":170}]}]}}}");
            // Lines are trimmed and compared whole, so "97" or "170" cannot match inside a longer
            // line.
            string[] weapons = Run.Do("click shopButton").Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Contains("135", weapons);
            Assert.DoesNotContain("97", weapons);
            string[] part = Run.Do("click Parts").Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Contains("210", part);
            Assert.DoesNotContain("170", part);
            Run.Do("click btn");
            Assert.Equal((int)ECurrencyType.Nova, Last("BUY_MARKET_ITEM").GetInt("currency"));
        }

        [Fact]
        public void PartsListWithoutAnElementFilterListsEveryPart()
        {
            Shop();
            // The private element filter of the parts list is destroyed and its field nulled, so
            // the Parts tab must build its list with no filter.
            var bottom = Inspector.Get(UnityEngine.Object.FindObjectOfType<MarketShopScreen>(), "bottomListPanel");
            var parts = (MSDynamicHorizListPanel)Inspector.Get(bottom, "dynamicHorizListPanel");
            UnityEngine.Object.Destroy(((ElementsPanel)Inspector.Get(parts, "elementsPanel")).gameObject);
            Inspector.Set(parts, "elementsPanel", null);
            string list = Run.Do("click Parts");
            // Space core as Cell 3 means all four parts from the shop data are listed.
            Assert.Contains("[Cell 3] Space core", list);
            Assert.DoesNotContain("No items", list);
        }

        [Fact]
        public void BuyWithNoPartOnSaleBuysNothingAndLeavesTheShopUsable()
        {
            // The only item on sale is a weapon, so the Parts tab is empty and btn has nothing to
            // buy.
            PlayerTests.World("GET_SHOP_ITEMS", "{\"scriptData\":{\"response\":{\"data\":["
                + "{\"itemId\":\"Laser\",\"name\":\"Laser\",\"vgType\":5,\"dmgWeapon\":[10,14],\"price\":[{\"key\":1,\"value\":120}]}]}}}");
            Run.Do("click shopButton");
            Assert.Contains("No items", Run.Do("click Parts"));
            // No "Please wait..." overlay may stay up and no buy request may be sent.
            Assert.DoesNotContain("Please wait...", Run.Do("click btn"));
            Assert.DoesNotContain(Server.Received, r => r.Key == "BUY_MARKET_ITEM");
        }

        [Fact]
        public void RefusedOrFailedPartPurchaseShowsTheFailPopup()
        {
            Shop("Parts");
            // The Space filter leaves space_core as Cell 0; with the default server answer this
            // purchase is refused and no balance check follows.
            Run.Do("click Space");
            Run.Do("click Cell 0");
            string refused = Run.Do("click btn");
            Assert.Equal("space_core", Last("BUY_MARKET_ITEM").GetString("itemId"));
            Assert.Contains("The purchase failed.", refused);
            Assert.Equal(0, After("BUY_MARKET_ITEM", "PLAYER_CHECK_BALANCE"));

            // Closes the fail popup before the second attempt, which gets an explicit error
            // answer.
            Run.Do("click button");
            Server.Answer("BUY_MARKET_ITEM", "{\"error\":{\"itemId\":\"UNKNOWN\"}}");
            Assert.Contains("The purchase failed.", Run.Do("click btn"));
        }

        [Fact]
        public void InAppPacksShowStorePricesAndPurchasesAreAnsweredUnpaid()
        {
            string novas = Shop("Novas");
            Assert.Contains("Nova chest", novas);
            // Split yields one more piece than the matches, so exactly two packs on the Novas tab
            // show "$0.99".
            Assert.Equal(2, novas.Split("$0.99").Length - 1);
            // utri_pack is absent from Novas and appears by display name under Resources.
            Assert.DoesNotContain("utri_pack", novas);
            Assert.Contains("Utrian pack", Run.Do("click Resources"));

            Run.Do("click Cell 0");
            // HostPaid is false here, so the store does not pay: the fail popup shows and no
            // receipt goes to the server.
            Assert.Contains("The purchase failed.", Run.Do("click btn"));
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
                Assert.Contains("Purchase complete.", Run.Do("click btn"));
                GSData receipt = Last("GooglePlayBuyGoods");
                // The receipt's signedData must name the product, and the signature starts with
                // "signature-".
                Assert.Contains("com.talnotor.nova1200", receipt.GetString("signedData"));
                Assert.StartsWith("signature-", receipt.GetString("signature"));

                Run.Do("click button");
                // A verificationError answer from the server turns the same purchase into the fail
                // popup.
                Server.Answer("GooglePlayBuyGoods", "{\"error\":{\"verificationError\":1}}");
                Assert.Contains("The purchase failed.", Run.Do("click btn"));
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
            // The five currency panel lines come from the balance in AccountDetails.
            Assert.Contains("500\n120\n80\n40\n10\n", world);

            // Zero amounts stay in the popup, and 1500 is shown as "1 500" with a space as group
            // separator.
            var price = new Dictionary<ECurrencyType, int> { { ECurrencyType.Nova, 1500 }, { ECurrencyType.Utri, 0 },
                { ECurrencyType.Amel, 20 }, { ECurrencyType.Onry, 0 }, { ECurrencyType.Drec, 3 } };
            var answers = new List<bool>();
            // answers.Add is the callback, so firstBtn records true and secondBtn false; the
            // second call uses the default layer and labels.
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
            // The inventory opens on a tab with no items.
            Assert.Contains("No items", Run.Do("click inventoryButton"));
            string parts = Run.Do("click Parts");
            Assert.Contains("Water head\n  X1", parts);
            Assert.Contains("Head of a fire robot.", parts);
            // Under the Water filter no item shows a count of X2.
            Assert.DoesNotContain("X2", Run.Do("click Water"));
            Assert.Contains("No items", Run.Do("click Air"));

            string weapons = Run.Do("click Weapons");
            Assert.Contains("Damage: 10-14 / Fits any robot.", weapons);
            Assert.Contains("Restores charge in battle.", Run.Do("click Instants"));
        }

        [Fact]
        public void InventoryListWithoutCommonItemsHidesCommonParts()
        {
            Run.World();
            Run.Do("open InventoryScreen");
            // With showCommon off, the parts from the account data are not listed, so the Parts
            // tab and its Water filter show none of them.
            Inspector.Set(UnityEngine.Object.FindObjectOfType<DynamicInventoryListPanel>(), "showCommon", false);
            string parts = Run.Do("click Parts");
            Assert.Contains("No items", parts);
            Assert.DoesNotContain("Water head", parts);
            Assert.DoesNotContain("Water head", Run.Do("click Water"));
        }

        [Fact]
        public void InventoryReopensOnItsPowerUpTab()
        {
            Run.World();
            Run.Do("open InventoryScreen");
            Assert.Contains("Raises defence in battle.", Run.Do("click Powerups"));
            Run.Do("click backButton");
            // Reopening the inventory must restore the Power-ups tab chosen before leaving, both
            // its content and its selected mark.
            string again = Run.Do("open InventoryScreen");
            Assert.Contains("Raises defence in battle.", again);
            Assert.Contains("[Powerups] Power-ups\n  (selected)", again);
        }

        [Fact]
        public void ArtifactsGalleryScrollsWithinItsEnds()
        {
            Run.World();
            // The first sr value is the scroll position: right steps of 0.375 go 0, 0.375, 0.75,
            // then 1 instead of 1.125, and left from 1 gives 0.625.
            Assert.Contains("sr: 0, 1\n  Ancient core", Run.Do("open ArtifactGalleryScreen"));
            Assert.Contains("sr: 0.375, 1", Run.Do("click rightButton"));
            Run.Do("click rightButton");
            Assert.Contains("sr: 1, 1", Run.Do("click rightButton"));
            Assert.Contains("sr: 0.625, 1", Run.Do("click leftButton"));
        }
    }
}
