/*
 * Sets up the market shop, the inventory, the artifacts gallery and the price popup. It does this
 * by reading and filling named members of each screen through Inspector and by building tabs,
 * cells, labels and wired buttons under them. Item, skill and currency settings come from the
 * shared factories in the robots part of Scenes, which cache one asset per key through RobotAsset.
 * Those factories hand the same instance to every cell and panel that asks for it. Sub-panels are
 * fully set up before they are deactivated, so the screen code later finds them ready but hidden.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Talnotor.Play
{
    // Market and inventory: the market shop (tabs, lists, item info), the inventory, the artifacts gallery, the price popup,
    // and the currency and in-app settings.
    public static partial class Scenes
    {
        /// <summary>
        /// Each Screen or Popup call pairs a screen type with a setup lambda that receives that
        /// screen's component and fills it in.
        /// </summary>
        static partial void MarketScreens()
        {
            Screen<MarketShopScreen>(EScreenType.MarketShopScreen, s =>
            {
                LabelledButton(s.transform, "backButton", "Back", s, "OnBackBtnClick");
                // Six category tabs are built under the tab panel, one for each listed EVGType.
                // Each is tagged with its type and labelled through MarketTab.
                var tabs = (MSCategoryTabPanel)Inspector.Get(s, "categoryTabPanel");
                MarketTab(tabs, EVGType.Weapons, "Weapons");
                MarketTab(tabs, EVGType.Powerups, "Power-ups");
                MarketTab(tabs, EVGType.Instants, "Instants");
                MarketTab(tabs, EVGType.Parts, "Parts");
                MarketTab(tabs, EVGType.Novas, "Novas");
                MarketTab(tabs, EVGType.Resources, "Resources");

                var bottom = (MSBottomListPanel)Inspector.Get(s, "bottomListPanel");
                // ItemsSettings() goes through the RobotAsset cache. Within one composition the
                // selected item, the horizontal cell and the inventory cells all get the same
                // settings object.
                Inspector.Set(Inspector.Get(bottom, "selectedMarketItem"), "itemsSettings", ItemsSettings());
                var horizontal = (MSDynamicHorizListPanel)Inspector.Get(bottom, "dynamicHorizListPanel");
                var part = (MSDynamicHorizListItem)Inspector.Get(horizontal, "itemPrefab");
                Inspector.Set(part, "itemsSettings", ItemsSettings());
                Under(part, "modelRoot", "modelImage", "modelSelectedRing");
                // A "(selected)" text is put under the ring's transform, so the label shows and
                // hides together with the ring.
                Text(((GameObject)Inspector.Get(part, "modelSelectedRing")).transform, "label", "(selected)");
                ((EnhancedScroller)Inspector.Get(horizontal, "scroller")).scrollDirection = EnhancedScroller.ScrollDirectionEnum.Horizontal;
                ((Text)Inspector.Get(horizontal, "noItemsLabel")).text = "No items";
                // Adds the element filter items, one per entry of RobotElements (six), under the
                // filter's itemsRoot.
                ElementFilter((ElementsPanel)Inspector.Get(horizontal, "elementsPanel"));
                MarketBuyButton((CustomColorButton)Inspector.Get(bottom, "buyBtn"));
                // The bottom panel is deactivated only after its children and buy button are
                // configured, so nothing is left unset while it is hidden.
                bottom.gameObject.SetActive(false);

                var vertical = (MSDynamicVertListPanel)Inspector.Get(Inspector.Get(s, "verticalListPanel"), "dynamicVertListPanel");
                // The plain vertical cell and the in-app cell built on the next line both go
                // through MarketCell. That works because MSDynamicVertListInappItem is passed
                // wherever an MSDynamicVertListItem is expected.
                MarketCell((MSDynamicVertListItem)Inspector.Get(vertical, "itemPrefab"));
                // BuildPrefab takes MarketCell as its setup. The prefab is therefore configured
                // once, with its own cell identifier and InAppsSettings, before it is stored as
                // inappItemPrefab.
                Inspector.Set(vertical, "inappItemPrefab", Engine.BuildPrefab<MSDynamicVertListInappItem>("inappItemPrefab", MarketCell));
                ((Text)Inspector.Get(vertical, "noItemsLabel")).text = "No items";

                var info = (MSItemInfoPanel)Inspector.Get(s, "itemInfoPanel");
                // The info panel's two item views are set up like the list cells, so they share
                // the same settings assets and icon and model layout.
                MarketCell((MSDynamicVertListItem)Inspector.Get(info, "itemView"));
                MarketCell((MSDynamicVertListInappItem)Inspector.Get(info, "inappItemView"));
                MarketBuyButton((CustomColorButton)Inspector.Get(info, "buyBtn"));
                info.gameObject.SetActive(false);
            });

            Screen<InventoryScreen>(EScreenType.InventoryScreen, s =>
            {
                LabelledButton(s.transform, "backButton", "Back", s, "GoBack");
                // Five categories are listed. Power-ups and instants share EItemType.PowerUp and
                // differ only by EPowerUpType. The other three use EPowerUpType.Unknown.
                var categories = new List<InventoryCategoryItem>
                {
                    InventoryCategory(s, EItemType.Parts, EPowerUpType.Unknown, "Parts"),
                    InventoryCategory(s, EItemType.Weapons, EPowerUpType.Unknown, "Weapons"),
                    InventoryCategory(s, EItemType.PowerUp, EPowerUpType.Powerup, "Power-ups"),
                    InventoryCategory(s, EItemType.PowerUp, EPowerUpType.Instant, "Instants"),
                    InventoryCategory(s, EItemType.QuestItem, EPowerUpType.Unknown, "Quest items", "QuestItems"),
                };
                // The built categories are stored as a list in inventoryCategoryItems, in the
                // order listed above.
                Inspector.Set(s, "inventoryCategoryItems", categories);

                var list = (DynamicInventoryListPanel)Inspector.Get(s, "inventoryListPanel");
                var cell = (DynamicInventoryListItem)Inspector.Get(list, "itemPrefab");
                Inspector.Set(cell, "itemsSettings", ItemsSettings());
                Inspector.Set(cell, "skillsSettings", SkillsSettings());
                // Both the model presentation and the icon presentation of a cell get the same
                // kind of "(selected)" marker, on the ring and on the frame respectively.
                Under(cell, "modelRoot", "modelImage", "modelSelectedRing", "modelItemsNumberText");
                Under(cell, "iconRoot", "iconImage", "iconMask", "iconFrame", "iconSelectedFrame", "iconItemsNumberText");
                Text(((GameObject)Inspector.Get(cell, "modelSelectedRing")).transform, "label", "(selected)");
                Text(((Image)Inspector.Get(cell, "iconSelectedFrame")).transform, "label", "(selected)");
                ((EnhancedScroller)Inspector.Get(list, "scroller")).scrollDirection = EnhancedScroller.ScrollDirectionEnum.Horizontal;
                ((Text)Inspector.Get(list, "noItemsLabel")).text = "No items";
                ElementFilter((ElementsPanel)Inspector.Get(list, "elementsPanel"));

                // The detail view gets the same cached item and skill settings as the list cells.
                var view = (InventoryItemView)Inspector.Get(s, "inventoryItemView");
                Inspector.Set(view, "itemsSettings", ItemsSettings());
                Inspector.Set(view, "skillsSettings", SkillsSettings());
                Under(view, "iconRoot", "iconImage");
                Under(view, "modelRoot", "modelImage");
                ((Text)Inspector.Get(view, "noItemLabel")).text = "No item selected";
            });

            Screen<ArtifactsGalleryScreen>(EScreenType.ArtifactGalleryScreen, s =>
            {
                var scroll = (ScrollRect)Inspector.Get(s, "sr");
                // The GameObject is created with a RectTransform component, so its transform is a
                // RectTransform and the cast holds. SetParent with false keeps local values rather
                // than world position.
                scroll.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
                scroll.content.SetParent(scroll.transform, false);
                // Four gallery elements are built into the new content. Each gets a blank sprite
                // and shows its name.
                foreach (string name in new[] { "Ancient core", "Star map", "Nova crystal", "Lost engine" })
                {
                    // The lambda captures the foreach variable. In C# each iteration has its own
                    // copy, so every element shows its own name.
                    Engine.Build<ArtifactGalleryElementUI>(name, scroll.content, a =>
                    {
                        ((Image)Inspector.Get(a, "image")).sprite = Blank();
                        ((Text)Inspector.Get(a, "nameText")).text = name;
                    });
                }
                LabelledButton(s.transform, "leftButton", "<", s, "OnBtnLeft");
                LabelledButton(s.transform, "rightButton", ">", s, "OnBtnRight");
                LabelledButton(s.transform, "backButton", "Back", s, "GoBack");
            });

            // The price popup's currency display uses the cached currency settings and six digits.
            // Both buttons get an empty label text, and their clicks are wired to the popup's two
            // handlers.
            Popup<PricePopup>(EPopupType.PricePopup, p =>
            {
                Inspector.Set(Inspector.Get(p, "currency"), "currenciesSettings", CurrenciesSettings());
                Inspector.Set(Inspector.Get(p, "currency"), "digitsNumber", 6);
                Text(((Button)Inspector.Get(p, "firstBtn")).transform, "label", "");
                Text(((Button)Inspector.Get(p, "secondBtn")).transform, "label", "");
                Wire(p, (Button)Inspector.Get(p, "firstBtn"), "OnFirstBtnClick");
                Wire(p, (Button)Inspector.Get(p, "secondBtn"), "OnSecondBtnClick");
            });
        }

        /// <summary>
        /// Cached under "currencies" through RobotAsset, so repeated calls in one composition
        /// return one asset. It holds one entry for every ECurrencyType value, each with a blank
        /// icon.
        /// </summary>
        public static CurrenciesSettings CurrenciesSettings()
        {
            return RobotAsset("currencies", () =>
            {
                var currencies = ScriptableObject.CreateInstance<CurrenciesSettings>();
                var list = new List<CurrenciesSettings.CurrencySettings>();
                foreach (ECurrencyType type in System.Enum.GetValues(typeof(ECurrencyType)))
                    list.Add(new CurrenciesSettings.CurrencySettings { currency = type, icon = Blank() });
                // The list is stored through Inspector rather than assigned directly, unlike the
                // public lists filled in the robots settings factories.
                Inspector.Set(currencies, "currencies", list);
                return currencies;
            });
        }

        /// <summary>
        /// Not cached: each call makes a new instance, so every in-app cell set up by MarketCell
        /// gets its own InAppsSettings.
        /// </summary>
        public static InAppsSettings InAppsSettings()
        {
            return ScriptableObject.CreateInstance<InAppsSettings>();
        }

        /// <summary>
        /// The tab object is named after its label. The label text is moved to the first child so
        /// it comes before the tab's other children. A "(selected)" text goes inside
        /// selectedBlurInner.
        /// </summary>
        static void MarketTab(MSCategoryTabPanel panel, EVGType type, string label)
        {
            Engine.Build<MSCategoryTab>(label, panel.transform, t =>
            {
                Inspector.Set(t, "categoryType", type);
                Text(t.transform, "label", label).transform.SetAsFirstSibling();
                Text(((Image)Inspector.Get(t, "selectedBlurInner")).transform, "label", "(selected)");
            });
        }

        /// <summary>
        /// cellIdentifier is taken from the runtime type, so "MSDynamicVertListItem" and
        /// "MSDynamicVertListInappItem" cells get distinct identifiers. EnhancedScroller keys cell
        /// reuse on that identifier.
        /// </summary>
        static void MarketCell(MSDynamicVertListItem cell)
        {
            Inspector.Set(cell, "itemsSettings", ItemsSettings());
            Inspector.Set(cell, "skillsSettings", SkillsSettings());
            cell.cellIdentifier = cell.GetType().Name;
            Under(cell, "iconRoot", "iconImage");
            Under(cell, "modelRoot", "modelImage");
            // Only the in-app subtype gets in-app settings. Plain item cells are left without
            // them.
            if (cell is MSDynamicVertListInappItem)
                Inspector.Set(cell, "inAppsSettings", InAppsSettings());
        }

        /// <summary>
        /// Labels the buy button "Buy" through Label, with "btn" and "label" naming the button
        /// child and its text.
        /// </summary>
        static void MarketBuyButton(CustomColorButton buy)
        {
            Label(buy, "btn", "label", "Buy");
        }

        /// <summary>
        /// The object name defaults to the label with hyphens removed ("Power-ups" becomes
        /// "Powerups"). Spaces are not removed, so "Quest items" passes "QuestItems" explicitly.
        /// </summary>
        static InventoryCategoryItem InventoryCategory(InventoryScreen screen, EItemType type, EPowerUpType powerUp, string label, string name = null)
        {
            return Engine.Build<InventoryCategoryItem>(name ?? label.Replace("-", ""), screen.transform, c =>
            {
                Inspector.Set(c, "categoryType", type);
                Inspector.Set(c, "powerUpType", powerUp);
                // A Button is added at build time and wired to the category's OnBtnClick, so each
                // category item becomes clickable.
                Button button = c.gameObject.AddComponent<Button>();
                Text(c.transform, "label", label).transform.SetAsFirstSibling();
                Text(((Image)Inspector.Get(c, "selectedImage")).transform, "label", "(selected)");
                Wire(c, button, "OnBtnClick");
            });
        }

        // A button that only the inspector held: its label and its wired handler.
    }
}
