using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Talnotor.Configs;
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Talnotor.Play
{
    // Market and inventory: the market shop (tabs, lists, item info), the inventory, the artifacts gallery and the price popup;
    // the currency settings, currency panel and currency picker that other screens hold too.
    public static partial class Scenes
    {
        static readonly ECurrencyType[] Wallet = { ECurrencyType.Nova, ECurrencyType.Utri, ECurrencyType.Amel, ECurrencyType.Onry, ECurrencyType.Drec };

        static partial void MarketScreens()
        {
            Screen<MarketShopScreen>(EScreenType.MarketShopScreen, s =>
            {
                MarketButton(s.transform, "backButton", "Back", s, "OnBackBtnClick");
                var tabs = (MSCategoryTabPanel)Inspector.Get(s, "categoryTabPanel");
                MarketTab(tabs, EVGType.Weapons, "Weapons");
                MarketTab(tabs, EVGType.Powerups, "Power-ups");
                MarketTab(tabs, EVGType.Instants, "Instants");
                MarketTab(tabs, EVGType.Parts, "Parts");
                MarketTab(tabs, EVGType.Novas, "Novas");
                MarketTab(tabs, EVGType.Resources, "Resources");

                var bottom = (MSBottomListPanel)Inspector.Get(s, "bottomListPanel");
                Inspector.Set(Inspector.Get(bottom, "selectedMarketItem"), "itemsSettings", MarketItems());
                var horizontal = (MSDynamicHorizListPanel)Inspector.Get(bottom, "dynamicHorizListPanel");
                var part = (MSDynamicHorizListItem)Inspector.Get(horizontal, "itemPrefab");
                Inspector.Set(part, "itemsSettings", MarketItems());
                Under(part, "modelRoot", "modelImage", "modelSelectedRing");
                Text(((GameObject)Inspector.Get(part, "modelSelectedRing")).transform, "label", "(selected)");
                ((EnhancedScroller)Inspector.Get(horizontal, "scroller")).scrollDirection = EnhancedScroller.ScrollDirectionEnum.Horizontal;
                ((Text)Inspector.Get(horizontal, "noItemsLabel")).text = "No items";
                MarketElements((ElementsPanel)Inspector.Get(horizontal, "elementsPanel"));
                MarketBuyButton((CustomColorButton)Inspector.Get(bottom, "buyBtn"));
                bottom.gameObject.SetActive(false);

                var vertical = (MSDynamicVertListPanel)Inspector.Get(Inspector.Get(s, "verticalListPanel"), "dynamicVertListPanel");
                MarketCell((MSDynamicVertListItem)Inspector.Get(vertical, "itemPrefab"));
                Inspector.Set(vertical, "inappItemPrefab", Engine.BuildPrefab<MSDynamicVertListInappItem>("inappItemPrefab", MarketCell));
                ((Text)Inspector.Get(vertical, "noItemsLabel")).text = "No items";

                var info = (MSItemInfoPanel)Inspector.Get(s, "itemInfoPanel");
                MarketCell((MSDynamicVertListItem)Inspector.Get(info, "itemView"));
                MarketCell((MSDynamicVertListInappItem)Inspector.Get(info, "inappItemView"));
                MarketBuyButton((CustomColorButton)Inspector.Get(info, "buyBtn"));
                info.gameObject.SetActive(false);
            });

            Screen<InventoryScreen>(EScreenType.InventoryScreen, s =>
            {
                MarketButton(s.transform, "backButton", "Back", s, "GoBack");
                var categories = new List<InventoryCategoryItem>
                {
                    InventoryCategory(s, EItemType.Parts, EPowerUpType.Unknown, "Parts"),
                    InventoryCategory(s, EItemType.Weapons, EPowerUpType.Unknown, "Weapons"),
                    InventoryCategory(s, EItemType.PowerUp, EPowerUpType.Powerup, "Power-ups"),
                    InventoryCategory(s, EItemType.PowerUp, EPowerUpType.Instant, "Instants"),
                    InventoryCategory(s, EItemType.QuestItem, EPowerUpType.Unknown, "Quest items"),
                };
                Inspector.Set(s, "inventoryCategoryItems", categories);

                var list = (DynamicInventoryListPanel)Inspector.Get(s, "inventoryListPanel");
                var cell = (DynamicInventoryListItem)Inspector.Get(list, "itemPrefab");
                Inspector.Set(cell, "itemsSettings", MarketItems());
                Inspector.Set(cell, "skillsSettings", MarketSkills());
                Under(cell, "modelRoot", "modelImage", "modelSelectedRing", "modelItemsNumberText");
                Under(cell, "iconRoot", "iconImage", "iconMask", "iconFrame", "iconSelectedFrame", "iconItemsNumberText");
                Text(((GameObject)Inspector.Get(cell, "modelSelectedRing")).transform, "label", "(selected)");
                Text(((Image)Inspector.Get(cell, "iconSelectedFrame")).transform, "label", "(selected)");
                ((EnhancedScroller)Inspector.Get(list, "scroller")).scrollDirection = EnhancedScroller.ScrollDirectionEnum.Horizontal;
                ((Text)Inspector.Get(list, "noItemsLabel")).text = "No items";
                MarketElements((ElementsPanel)Inspector.Get(list, "elementsPanel"));

                var view = (InventoryItemView)Inspector.Get(s, "inventoryItemView");
                Inspector.Set(view, "itemsSettings", MarketItems());
                Inspector.Set(view, "skillsSettings", MarketSkills());
                Under(view, "iconRoot", "iconImage");
                Under(view, "modelRoot", "modelImage");
                ((Text)Inspector.Get(view, "noItemLabel")).text = "No item selected";
            });

            Screen<ArtifactsGalleryScreen>(EScreenType.ArtifactGalleryScreen, s =>
            {
                var scroll = (ScrollRect)Inspector.Get(s, "sr");
                scroll.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
                scroll.content.SetParent(scroll.transform, false);
                foreach (string name in new[] { "Ancient core", "Star map", "Nova crystal", "Lost engine" })
                {
                    Engine.Build<ArtifactGalleryElementUI>(name, scroll.content, a =>
                    {
                        ((Image)Inspector.Get(a, "image")).sprite = Blank();
                        ((Text)Inspector.Get(a, "nameText")).text = name;
                    });
                }
                MarketButton(s.transform, "leftButton", "<", s, "OnBtnLeft");
                MarketButton(s.transform, "rightButton", ">", s, "OnBtnRight");
                MarketButton(s.transform, "backButton", "Back", s, "GoBack");
            });

            Popup<PricePopup>(EPopupType.PricePopup, p =>
            {
                CurrencyPanelSetup((CurrencyPanel)Inspector.Get(p, "currency"));
                Text(((Button)Inspector.Get(p, "firstBtn")).transform, "label", "");
                Text(((Button)Inspector.Get(p, "secondBtn")).transform, "label", "");
                Wire(p, (Button)Inspector.Get(p, "firstBtn"), "OnFirstBtnClick");
                Wire(p, (Button)Inspector.Get(p, "secondBtn"), "OnSecondBtnClick");
            });
        }

        public static CurrenciesSettings CurrenciesSettings()
        {
            var currencies = ScriptableObject.CreateInstance<CurrenciesSettings>();
            var list = new List<CurrenciesSettings.CurrencySettings>();
            foreach (ECurrencyType type in System.Enum.GetValues(typeof(ECurrencyType)))
                list.Add(new CurrenciesSettings.CurrencySettings { currency = type, icon = Blank() });
            Inspector.Set(currencies, "currencies", list);
            return currencies;
        }

        public static InAppsSettings InAppsSettings()
        {
            return ScriptableObject.CreateInstance<InAppsSettings>();
        }

        // A CurrencyPanel prefab as the HUD and the price popup hold it: one resource item per currency, made when shown.
        public static void CurrencyPanelSetup(CurrencyPanel panel)
        {
            Inspector.Set(panel, "currenciesSettings", CurrenciesSettings());
            Inspector.Set(panel, "digitsNumber", 6);
        }

        // A currency picker (CurrenciesDropdown): the caption shows the chosen currency's price; a click opens the list of
        // the five currencies, each named after its currency.
        public static void CurrencyPicker(CurrenciesDropdown dropdown)
        {
            CurrenciesSettings currencies = CurrenciesSettings();
            Inspector.Set(dropdown, "currenciesSettings", currencies);
            var items = (RectTransform)Inspector.Get(dropdown, "contentItemsRoot");
            items.SetParent((RectTransform)Inspector.Get(dropdown, "contentRoot"), false);
            foreach (ECurrencyType type in Wallet)
            {
                Engine.Build<CurrenciesDropdownItem>(type.ToString(), items, i =>
                {
                    Inspector.Set(i, "currencyType", type);
                    Inspector.Set(i, "currenciesSettings", currencies);
                    Text(i.transform, "name", type.ToString()).transform.SetAsFirstSibling();
                    Text(((Image)Inspector.Get(i, "selectedImage")).transform, "label", "(selected)");
                });
            }
            ((RectTransform)Inspector.Get(dropdown, "contentRoot")).gameObject.SetActive(false);
        }

        static void MarketTab(MSCategoryTabPanel panel, EVGType type, string label)
        {
            Engine.Build<MSCategoryTab>(label, panel.transform, t =>
            {
                Inspector.Set(t, "categoryType", type);
                Text(t.transform, "label", label).transform.SetAsFirstSibling();
                Text(((Image)Inspector.Get(t, "selectedBlurInner")).transform, "label", "(selected)");
            });
        }

        static void MarketCell(MSDynamicVertListItem cell)
        {
            Inspector.Set(cell, "itemsSettings", MarketItems());
            Inspector.Set(cell, "skillsSettings", MarketSkills());
            cell.cellIdentifier = cell.GetType().Name;
            Under(cell, "iconRoot", "iconImage");
            Under(cell, "modelRoot", "modelImage");
            if (cell is MSDynamicVertListInappItem)
                Inspector.Set(cell, "inAppsSettings", InAppsSettings());
        }

        static void MarketBuyButton(CustomColorButton buy)
        {
            Label(buy, "btn", "label", "Buy");
        }

        static void MarketElements(ElementsPanel panel)
        {
            var root = (GameObject)Inspector.Get(panel, "itemsRoot");
            ElementsSettings elements = MarketElementsSettings();
            foreach (EElementType type in new[] { EElementType.Fire, EElementType.Air, EElementType.Nature, EElementType.Water, EElementType.Underground, EElementType.Space })
            {
                Engine.Build<ElementPanelItem>(type.ToString(), root.transform, e =>
                {
                    Inspector.Set(e, "elementType", type);
                    Inspector.Set(e, "elementsSettings", elements);
                    Text(e.transform, "label", type.ToString()).transform.SetAsFirstSibling();
                    Text(((GameObject)Inspector.Get(e, "selectorRoot")).transform, "label", "(selected)");
                });
            }
        }

        static InventoryCategoryItem InventoryCategory(InventoryScreen screen, EItemType type, EPowerUpType powerUp, string label)
        {
            return Engine.Build<InventoryCategoryItem>(label.Replace(" ", "").Replace("-", ""), screen.transform, c =>
            {
                Inspector.Set(c, "categoryType", type);
                Inspector.Set(c, "powerUpType", powerUp);
                Button button = c.gameObject.AddComponent<Button>();
                Text(c.transform, "label", label).transform.SetAsFirstSibling();
                Text(((Image)Inspector.Get(c, "selectedImage")).transform, "label", "(selected)");
                Wire(c, button, "OnBtnClick");
            });
        }

        // Until the robots area composes the item, skill and element settings.
        static ItemsSettings MarketItems() { return ScriptableObject.CreateInstance<ItemsSettings>(); }
        static SkillsSettings MarketSkills() { return ScriptableObject.CreateInstance<SkillsSettings>(); }
        static ElementsSettings MarketElementsSettings() { return ScriptableObject.CreateInstance<ElementsSettings>(); }

        // A button that only the inspector held: its label and its wired handler.
        static void MarketButton(Transform parent, string name, string label, Component target, string method)
        {
            Button button = Engine.Build<Button>(name, parent);
            Text(button.transform, "label", label);
            Wire(target, button, method);
        }
    }
}
