/*
 * Sets up the robot screens and popups and the shared settings assets. BigView, RobotList,
 * ClickList, Row, PartSlot and Dropdown handle the repeated layout and wiring. The settings
 * factories (elements, items, upgrades, skills, robots, currencies) and the robot cell and item
 * prefabs all go through RobotAsset. That caches one object per string key for as long as screens
 * stays the same object, so every screen set up in one composition shares them.
 * RoboticFactoryScreen's panel table is filled through reflection on its non-public nested types,
 * and panels are deactivated as they are added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Talnotor.Configs;
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityHost;
using Object = UnityEngine.Object;

namespace Talnotor.Play
{
    // The robots' screens and popups, their list items, and the settings assets that they and others read.
    public static partial class Scenes
    {
        /// <summary>
        /// The six elements offered for filtering and robot specialization, in display order.
        /// Values not listed here, such as Unknown and Default, never get a filter item or
        /// specialization.
        /// </summary>
        static readonly EElementType[] RobotElements = { EElementType.Fire, EElementType.Air, EElementType.Nature, EElementType.Water, EElementType.Underground, EElementType.Space };
        /// <summary>
        /// The screens object the cache was built for. When screens is a different object, the
        /// cache is cleared before use.
        /// </summary>
        static ScreensData robotAssetsOf;
        /// <summary>
        /// Cached assets and prefabs keyed by name ("items", "robots", or a cell type's name).
        /// Every key must always be requested with the same type, or the cast in RobotAsset fails.
        /// </summary>
        static readonly Dictionary<string, Object> robotAssets = new Dictionary<string, Object>();

        static partial void RobotScreens()
        {
            // The library list allows robots at the Player, Library and Factory sites. The
            // regeneration screen below allows only Player and Library.
            Screen<RobotsLibraryScreen>(EScreenType.RobotsLibraryScreen, s =>
            {
                BigView((BigRobotView)Inspector.Get(s, "bigRobotView"));
                RobotList((DynamicRobotsListPanel)Inspector.Get(s, "robotsListPanel"), ESiteType.Player, ESiteType.Library, ESiteType.Factory);
                LabelledButton(s, "renameButton", "Rename", s, "OnChangeRobotNameClick");
                LabelledButton(s, "profileButton", "Profile", s, "OnProfileBtnClick");
                LabelledButton(s, "constructButton", "Construct", s, "OnConstructRobotBtnClick");
                LabelledButton(s, "customizeButton", "Customize", s, "OnCustomizeBtnClick");
                LabelledButton(s, "backButton", "Back", s, "GoBack");
            });
            Popup<RobotNameEditPopup>(EPopupType.RobotNameEditPopup, p =>
            {
                ((Text)Inspector.Get(p, "titleText")).text = "Robot name";
                LabelledButton(p, "okButton", "OK", p, "OnOkBtnClick");
            });
            Popup<RobotStatisticsPopup>(EPopupType.RobotStatisticsPopup, p =>
            {
                // Six caption and value rows. The status value is captioned "Site" and the hp
                // value "Charge".
                Row(p, "statusValue", "Site"); Row(p, "levelValue", "Level"); Row(p, "skillsUnlockedValue", "Skills");
                Row(p, "hpValue", "Charge"); Row(p, "wonBattlesValue", "Won"); Row(p, "lostBattlesValue", "Lost");
                LabelledButton(p, "okButton", "OK", p, "OnOkBtnClick");
            });
            Screen<RobotProfileScreen>(EScreenType.RobotProfileScreen, s =>
            {
                BigView((BigRobotView)Inspector.Get(s, "robotView"));
                Row(s, "damageText", "Damage"); Row(s, "defenceText", "Defence");
                PartSlot(s, "gunSlot", "Weapon");
                PartSlot(s, "powerupSlot", "Power-up");
                RobotSkillInfoPanel info = (RobotSkillInfoPanel)Inspector.Get(s, "robotSkillInfoPanelPrefab");
                Under(info, "upgButton", "upgButtonText");
                Under(info, "pointsAvaliableRoot", "skillPointsAvailableText");
                // The "Skill points" caption is moved to the front of pointsAvaliableRoot, before
                // the available-points text.
                Text(Find(info, "pointsAvaliableRoot"), "pointsLabel", "Skill points").transform.SetAsFirstSibling();
                Inspector.Set(Inspector.Get(info, "skillIconView"), "skillsSettings", SkillsSettings());
                Wire(info, "upgButton", "OnPumpBtnClick");
                LabelledButton(info, "skillBackButton", "Back", info, "OnBackBtnClick");
                SkillTreeView tree = (SkillTreeView)Inspector.Get(s, "skillTreePrefab");
                // Skill tree nodes get an empty label text, to be filled per node.
                Text(((Button)Inspector.Get(tree, "nodePrefab")).transform, "label", "");
                Under(s, "listChangePanelsRoot", "listPanel", "changeInfoPanel");
                RPListPanel list = (RPListPanel)Inspector.Get(s, "listPanel");
                ScrollContent(list, "scrollRect");
                // The list item prefab holds the cached item settings and lays out both a gun icon
                // group and a power-up icon group.
                Inspector.Set(list, "itemPrefab", Engine.BuildPrefab<RPListItem>("RPListItem", i =>
                {
                    Inspector.Set(i, "itemsSettings", ItemsSettings());
                    Under(i, "gunIconRoot", "gunIconImage", "gunSelectedRing", "gunItemsNumberText");
                    Under(i, "pwrIconRoot", "pwrIconImage", "pwrIconMask", "pwrFrame", "pwrSelectedFrame", "pwrItemsNumberText");
                }).gameObject);
                // The change panel falls back to blank sprites for an empty weapon or power-up
                // slot.
                RPChangeInfoPanel change = (RPChangeInfoPanel)Inspector.Get(s, "changeInfoPanel");
                Inspector.Set(change, "itemsSettings", ItemsSettings());
                Inspector.Set(change, "defaultWeaponSprite", Blank());
                Inspector.Set(change, "defaultPowerupSprite", Blank());
                LabelledButton(change, "installedButton", "Installed", change, "OnLeftSlotClick");
                LabelledButton(change, "chosenButton", "Chosen", change, "OnRightSlotClick");
                LabelledButton(change, "installButton", "Install", change, "OnChangeBtnClick");
                LabelledButton(s, "backButton", "Back", s, "GoBack");
            });
            Screen<LeaveTakeRobotsScreen>(EScreenType.LeaveTakeRobotsScreen, s =>
            {
                // The slot object already in the screen is hidden, and slotPrafab is replaced by a
                // freshly built LTRobotSlot prefab.
                Find(s, "slotPrafab").gameObject.SetActive(false);
                Inspector.Set(s, "slotPrafab", Engine.BuildPrefab<LTRobotSlot>("LTRobotSlot", slot =>
                {
                    Text(Find(slot, "slotRoot"), "emptyLabel", "empty");
                    // The slot prefab and the robots list on the following lines both receive
                    // RobotItem<LTRobotsListItem>(). Through the cache they get one and the same
                    // prefab.
                    Inspector.Set(slot, "robotItemPrefab", RobotItem<LTRobotsListItem>().gameObject);
                }).gameObject);
                Inspector.Set(s, "elementsSettings", ElementsSettings());
                ClickList((RobotsListClickPanel)Inspector.Get(s, "robotsListPanel"), RobotItem<LTRobotsListItem>(), ESiteType.Player, ESiteType.Library);
                LabelledButton(s, "clearButton", "Clear", s, "OnClearBtnClick");
                LabelledButton(s, "okButton", "OK", s, "OnOkBtnClick");
                LabelledButton(s, "backButton", "Back", s, "OnBackBtnClick");
            });
            Screen<RobotConstructionScreen>(EScreenType.RobotConstructionScreen, s =>
            {
                RobotConstractionListPanel list = (RobotConstractionListPanel)Inspector.Get(s, "robotsListPanel");
                // The list, its item prefab and the construction view all get the same cached
                // BattleRobotData.
                Inspector.Set(list, "robotsSettings", BattleRobotData());
                ScrollContent(list, "scrollRect");
                Inspector.Set(list, "itemPrefab", Engine.BuildPrefab<RobotConstractionListItem>("RobotConstractionListItem", i =>
                {
                    Inspector.Set(i, "elementsSettings", ElementsSettings());
                    Inspector.Set(i, "robotsSettings", BattleRobotData());
                }).gameObject);
                ElementFilter((ElementsPanel)Inspector.Get(list, "elementsPanel"));
                RobotConstractionView view = (RobotConstractionView)Inspector.Get(s, "robotConstractionView");
                Inspector.Set(view, "elementsSettings", ElementsSettings());
                Inspector.Set(view, "robotsSettings", BattleRobotData());
                Under(view, "robotNameRoot", "titleText");
                // The part item prefab is stored on the screen itself, not on the list or view.
                Inspector.Set(s, "partItemPrefab", Engine.BuildPrefab<RobotConstructionPartItem>("RobotConstructionPartItem", i =>
                {
                    Inspector.Set(i, "itemsSettings", ItemsSettings());
                    Text(i.transform, "label", "Part");
                }).gameObject);
                Text(Find(s, "buildButton"), "label", "Build");
                Wire(s, "buildButton", "OnBuildBtnClick");
                LabelledButton(s, "backButton", "Back", s, "GoBack");
            });
            Screen<ChargeStationScreen>(EScreenType.ChargeStationScreen, s =>
            {
                BigView((BigRobotView)Inspector.Get(s, "bigRobotView"));
                ClickList((RobotsListClickPanel)Inspector.Get(s, "robotsListPanel"), RobotItem<RobotsListItem>(), ESiteType.Player);
                // Each Dropdown call adds a caption and fills the dropdown with five currencies.
                // The robot and all-robots prices use separate dropdowns.
                Dropdown(s, "currencyDropdownForRobot", "Price for the robot");
                LabelledButton(s, "regenerateButton", "Charge", s, "OnRegenerateBtnClick");
                Dropdown(s, "currencyDropdownForAll", "Price for all");
                LabelledButton(s, "regenerateAllButton", "Charge all", s, "OnRegenerateAllBtnClick");
                LabelledButton(s, "backButton", "Back", s, "GoBack");
            });
            Screen<RegenerationScreen>(EScreenType.RegenerationScreen, s =>
            {
                BigView((BigRobotView)Inspector.Get(s, "bigRobotView"));
                RobotList((DynamicRobotsListPanel)Inspector.Get(s, "dynamicRobotsListPanel"), ESiteType.Player, ESiteType.Library);
                LabelledButton(s, "regenerateButton", "Regenerate", s, "OnRegenerateBtnClick");
                LabelledButton(s, "regenerateAllButton", "Regenerate all", s, "OnRegenerateAllBtnClick");
                LabelledButton(s, "backButton", "Back", s, "GoBack");
            });
            Screen<RoboticFactoryScreen>(EScreenType.RoboticFactoryScreen, Factory);
            Screen<ChooseSpecializationScreen>(EScreenType.ChooseSpecializationScreen, s =>
            {
                // Both choice groups get a ToggleGroup added at build time, which is passed to
                // every item built in them.
                Transform robots = Find(s, "robotSpecialization"), heroes = Find(s, "heroSpecialization");
                Text(robots, "title", "Choose your robots' element");
                ToggleGroup robotGroup = robots.gameObject.AddComponent<ToggleGroup>(), heroGroup = heroes.gameObject.AddComponent<ToggleGroup>();
                foreach (EElementType element in RobotElements)
                    Specialization<RobotSpecializationItem>(robots, robotGroup, element.ToString(), "screen.choosespecialization.robot." + element.ToString().ToLower() + ".description",
                        s, "OnRobotSpecializationSelected", i =>
                        {
                            // The cast converts by underlying number. Each element in
                            // RobotElements must share its value with the matching
                            // ERobotSpecializationType member.
                            Inspector.Set(i, "specialization", (ERobotSpecializationType)element);
                            Inspector.Set(i, "elementType", element);
                            Inspector.Set(i, "elementsSettings", ElementsSettings());
                        });
                Under(s, "robotSpecialization", "robotSpecDescription");
                LabelledButton(robots, "nextButton", "Next", s, "OnNextBtnClick");
                Text(heroes, "title", "Choose your auxiliary specialization");
                // Three auxiliary specializations, each with an empty description and handled by
                // OnHeroSpecializationSelected.
                foreach (EPlayerSpecializationType kind in new[] { EPlayerSpecializationType.Auxiliary1, EPlayerSpecializationType.Auxiliary2, EPlayerSpecializationType.Auxiliary3 })
                    Specialization<AuxiliarySpecializationItem>(heroes, heroGroup, kind.ToString(), "", s, "OnHeroSpecializationSelected",
                        i => Inspector.Set(i, "specialization", kind));
                Under(s, "heroSpecialization", "okBtn");
                Text(Find(s, "okBtn"), "label", "OK");
                Wire(s, "okBtn", "OnOkBtnClick");
            });
        }

        static void Factory(RoboticFactoryScreen s)
        {
            // FactoryPanel and EFactoryPanel are non-public nested types, so they are looked up by
            // name. A null result here would make CreateInstance throw in Add.
            Type entryType = typeof(RoboticFactoryScreen).GetNestedType("FactoryPanel", BindingFlags.NonPublic);
            Type kindType = typeof(RoboticFactoryScreen).GetNestedType("EFactoryPanel", BindingFlags.NonPublic);
            var panels = (IList)Inspector.Get(s, "factoryPanels");
            // Builds one FactoryPanel entry. The int is turned into the matching EFactoryPanel
            // value with Enum.ToObject, and true allows a non-public constructor. The entry is
            // appended to factoryPanels, and the panel is hidden until selected.
            void Add(int kind, RoboticFactoryPanel panel)
            {
                object entry = Activator.CreateInstance(entryType, true);
                Inspector.Set(entry, "panelType", Enum.ToObject(kindType, kind));
                Inspector.Set(entry, "roboticFactoryPanel", panel);
                panels.Add(entry);
                panel.gameObject.SetActive(false);
            }

            // Each of the three panels is built under the screen and then registered with kinds 0,
            // 1 and 2 in that order.
            CurrentUpgradesPanel current = Engine.Build<CurrentUpgradesPanel>("currentUpgradesPanel", s.transform, p =>
            {
                ((Text)Inspector.Get(p, "noActiveUpgradesLabel")).text = "No active upgrades";
                ScrollContent(p, "scrollList");
                Inspector.Set(p, "upgradeItemPrefab", Engine.BuildPrefab<RFCurrentUpgradeItem>("RFCurrentUpgradeItem").gameObject);
                // The new upgrade button is placed in the panel but wired to the screen's handler,
                // because the screen switches panels.
                LabelledButton(p, "newUpgradeButton", "New upgrade", s, "OnNewUpgradeBtnClick");
            });
            Add(0, current);
            ListUpgradesPanel list = Engine.Build<ListUpgradesPanel>("listUpgradesPanel", s.transform, p =>
            {
                ScrollContent(p, "scrollList");
                Inspector.Set(p, "upgradeItemPrefab", Engine.BuildPrefab<RFUpgradeItem>("RFUpgradeItem", i =>
                {
                    Inspector.Set(i, "upgradesSettings", UpgradesSettings());
                    CurrencyPanel price = (CurrencyPanel)Inspector.Get(i, "currencyPanel");
                    Inspector.Set(price, "currenciesSettings", CurrenciesSettings());
                    // Upgrade item prices show four digits, against six in the price popup.
                    Inspector.Set(price, "digitsNumber", 4);
                    LabelledButton(i, "chooseButton", "Choose", i, "OnUpgradeItemClick");
                }).gameObject);
            });
            Add(1, list);
            UpgradePanel upgrade = Engine.Build<UpgradePanel>("upgradePanel", s.transform, p =>
            {
                RFUpgradeCategoriesPanel categories = (RFUpgradeCategoriesPanel)Inspector.Get(p, "categoriesPanel");
                var items = (List<RFUpgradeCategoryItem>)Inspector.Get(categories, "categoryItems");
                // Four categories as name and type pairs. "PWR" is shown as "Power-up"; the others
                // show their name.
                foreach (var kind in new[] { ("Robot", RoboticFactoryScreen.ERFUpgradeItemType.Robot), ("Gun", RoboticFactoryScreen.ERFUpgradeItemType.Gun),
                    ("PWR", RoboticFactoryScreen.ERFUpgradeItemType.PWR), ("Player", RoboticFactoryScreen.ERFUpgradeItemType.Player) })
                    items.Add(Engine.Build<RFUpgradeCategoryItem>(kind.Item1, categories.transform, c =>
                    {
                        Inspector.Set(c, "categoryType", kind.Item2);
                        Text(c.transform, "label", kind.Item1 == "PWR" ? "Power-up" : kind.Item1).transform.SetAsFirstSibling();
                        Text(Find(c, "selectedBlurInner"), "selected", "(selected)");
                    }));
                Under(p, "targetText", "nextTargetButton");
                Text(Find(p, "nextTargetButton"), "label", "Next");
                Wire(p, "nextTargetButton", "OnNextTargetBtnClick");
                var slots = (List<RFUpgradeSlot>)Inspector.Get(p, "slots");
                // Three upgrade slots, "slot1" to "slot3", are appended to the panel's slots list.
                // Each gets a Button added at build time and wired to OnBtnClick.
                for (int i = 1; i <= 3; i++)
                    slots.Add(Engine.Build<RFUpgradeSlot>("slot" + i, p.transform, slot =>
                    {
                        Inspector.Set(slot, "upgradesSettings", UpgradesSettings());
                        Text(Find(slot, "emptyRoot"), "label", "empty slot");
                        Under(slot, "fullRoot", "nameText", "timerLabel");
                        Button button = slot.gameObject.AddComponent<Button>();
                        Wire(slot, button, "OnBtnClick");
                    }));
                Row(p, "priceText", "Price");
                Text(Find(p, "upgradeButton"), "label", "Upgrade");
                Wire(p, "upgradeButton", "OnUpgradeBtnClick");
                Text(Find(p, "endUpgradeButton"), "label", "Take back");
                Wire(p, "endUpgradeButton", "OnEndUpgradeBtnClick");
            });
            Add(2, upgrade);
            LabelledButton(s, "backButton", "Back", s, "OnBackBtnClick");
        }

        // The settings assets that Unity's project held: blank art, one entry for each id that the game looks up.
        public static ElementsSettings ElementsSettings()
        {
            // One entry for every EElementType value, Unknown included. The filters and
            // specialization choices use only RobotElements.
            return RobotAsset("elements", () =>
            {
                var settings = ScriptableObject.CreateInstance<ElementsSettings>();
                foreach (EElementType element in Enum.GetValues(typeof(EElementType)))
                    settings.elements.Add(new ElementConfig { element = element, icon = Blank() });
                return settings;
            });
        }

        public static ItemsSettings ItemsSettings()
        {
            return RobotAsset("items", () =>
            {
                var settings = ScriptableObject.CreateInstance<ItemsSettings>();
                // Weapon ids come from every EWeaponId name. Four extra ids are sorted by prefix:
                // "gun_laser" and "gun_plasma" go to weapons, "pwr_shield" and "pwr_repair" to
                // power-ups.
                foreach (string id in Enum.GetNames(typeof(EWeaponId)))
                    settings.weapons.Add(new IconConfig { id = id, icon = Blank() });
                foreach (string id in new[] { "gun_laser", "gun_plasma", "pwr_shield", "pwr_repair" })
                    (id.StartsWith("gun") ? settings.weapons : settings.powerups).Add(new IconConfig { id = id, icon = Blank() });
                // Three robot part ids, all for the fire element.
                foreach (string id in new[] { "part_fire_head", "part_fire_body", "part_fire_legs" })
                    settings.roboParts.Add(new IconConfig { id = id, icon = Blank() });
                return settings;
            });
        }

        public static UpgradesSettings UpgradesSettings()
        {
            return RobotAsset("upgrades", () =>
            {
                var settings = ScriptableObject.CreateInstance<UpgradesSettings>();
                // One upgrade icon per EUpgradeId name.
                foreach (string id in Enum.GetNames(typeof(EUpgradeId)))
                    settings.upgrades.Add(new IconConfig { id = id, icon = Blank() });
                return settings;
            });
        }

        public static SkillsSettings SkillsSettings()
        {
            return RobotAsset("skills", () =>
            {
                var settings = ScriptableObject.CreateInstance<SkillsSettings>();
                // Two id sets: skill tree nodes and instant power-ups, each with blank icons.
                foreach (string id in Enum.GetNames(typeof(ESkillTreeNodeId)))
                    settings.skills.Add(new IconConfig { id = id, icon = Blank() });
                foreach (string id in Enum.GetNames(typeof(EInstantPowerupId)))
                    settings.instantPowerups.Add(new IconConfig { id = id, icon = Blank() });
                return settings;
            });
        }

        // A model for each element and robot type (listed at the type's number), named after them: "FireUni".
        public static BattleRobotData BattleRobotData()
        {
            // Every element except Unknown gets a RobotType. Its robotTypes list has one entry for
            // each number from 0 up to ERobotType.Uni, so robotTypes[(int)type] is valid for any
            // type up to Uni.
            return RobotAsset("robots", () =>
            {
                var settings = ScriptableObject.CreateInstance<BattleRobotData>();
                var robots = new List<RobotType>();
                foreach (EElementType element in Enum.GetValues(typeof(EElementType)))
                {
                    if (element == EElementType.Unknown)
                        continue;
                    var types = new List<RobotModelInfo>();
                    // Placeholders are typed Unknown and have fromWorld at int.MaxValue, so no
                    // world number ever reaches them.
                    for (int i = 0; i <= (int)ERobotType.Uni; i++)
                        types.Add(new RobotModelInfo { element = element, type = ERobotType.Unknown, fromWorld = int.MaxValue });
                    // Only the Uni slot holds a real model. It is available from world 0, except
                    // for Default, which keeps int.MaxValue like the placeholders.
                    types[(int)ERobotType.Uni] = new RobotModelInfo
                    {
                        element = element, type = ERobotType.Uni, fromWorld = element == EElementType.Default ? int.MaxValue : 0,
                        model = Engine.BuildPrefab<Animator>(element + "Uni").gameObject, hologramMaterial = new Material(),
                    };
                    robots.Add(new RobotType { element = element, robotTypes = types });
                }
                Inspector.Set(settings, "robots", robots);
                return settings;
            });
        }

        // Assets are made once per composition of the screens (a new start composes them anew).
        static T RobotAsset<T>(string key, Func<T> make) where T : Object
        {
            // screens is compared by reference. A new composition clears every cached asset, so
            // the next request of each key builds it again.
            if (robotAssetsOf != screens)
            {
                robotAssets.Clear();
                robotAssetsOf = screens;
            }
            // The null test uses UnityEngine.Object equality, so an asset that has been destroyed
            // counts as missing and is rebuilt. The first ItemsSettings() call builds the asset;
            // later calls in the same composition return the same object.
            if (!robotAssets.TryGetValue(key, out Object asset) || asset == null)
                robotAssets[key] = asset = make();
            // The cast throws InvalidCastException if the key was first cached with a different
            // type.
            return (T)asset;
        }

        // A robot list cell (EnhancedScroller) with its settings, for the robots library, regeneration and team choice.
        public static T RobotCell<T>() where T : DynamicRobotsListItem
        {
            // Cached under the cell type's name, so every list asking for the same cell type
            // shares one prefab. The prefab is built once with settings, highlighting and site
            // images.
            return RobotAsset(typeof(T).Name, () => Engine.BuildPrefab<T>(typeof(T).Name, c =>
            {
                Inspector.Set(c, "elementsSettings", ElementsSettings());
                Inspector.Set(c, "robotsSettings", BattleRobotData());
                Inspector.Set(c, "isCanHighlight", true);
                // Site images come from Sites, one per site in a fixed order, each with a blank
                // texture.
                Inspector.Set(c, "siteImages", Sites(site => new DynamicRobotsListItem.SiteImage { siteType = site, siteTexture = Blank() }));
                Under(c, "robotRoot", "robotModelRoot");
            }));
        }

        // A robot list item (one object per robot) with its settings.
        public static T RobotItem<T>() where T : RobotsListItem
        {
            // Cached by type name like RobotCell. It shares the same dictionary, so a cell type
            // and an item type must not share a name.
            return RobotAsset(typeof(T).Name, () => Engine.BuildPrefab<T>(typeof(T).Name, c =>
            {
                Inspector.Set(c, "elementsSettings", ElementsSettings());
                Inspector.Set(c, "robotsSettings", BattleRobotData());
                Inspector.Set(c, "siteImages", Sites(site => new RobotsListItem.SiteImage { siteType = site, siteTexture = Blank() }));
                Under(c, "robotRoot", "robotModelRoot");
                // Leave/take items carry an "(in a slot)" label inside disableShadowImage. That
                // overlay starts hidden.
                if (c is LTRobotsListItem)
                {
                    Text(Find(c, "disableShadowImage"), "label", "(in a slot)");
                    Find(c, "disableShadowImage").gameObject.SetActive(false);
                }
            }));
        }

        static List<S> Sites<S>(Func<ESiteType, S> make)
        {
            // Always four entries, in this order: Player, Library, Base, Factory.
            return new List<S> { make(ESiteType.Player), make(ESiteType.Library), make(ESiteType.Base), make(ESiteType.Factory) };
        }

        static void RobotList(DynamicRobotsListPanel panel, params ESiteType[] sites)
        {
            // This panel receives the cell component itself, while ClickList below stores the
            // item's GameObject.
            Inspector.Set(panel, "itemPrefab", RobotCell<DynamicRobotsListItem>());
            // The params array is copied into a new list, so later changes to the caller's array
            // do not reach the panel.
            Inspector.Set(panel, "allowedSites", new List<ESiteType>(sites));
            ElementFilter((ElementsPanel)Inspector.Get(panel, "elementsPanel"));
        }

        static void ClickList(RobotsListClickPanel panel, RobotsListItem item, params ESiteType[] sites)
        {
            Inspector.Set(panel, "itemPrefab", item.gameObject);
            // The scroll content is created before the panel's allowed sites and filter are set.
            ScrollContent(panel, "scrollRect");
            Inspector.Set(panel, "allowedSites", new List<ESiteType>(sites));
            ElementFilter((ElementsPanel)Inspector.Get(panel, "elementsPanel"));
        }

        // The element filter: an item per element under itemsRoot, named and labelled after it ("Fire").
        static void ElementFilter(ElementsPanel panel)
        {
            // Items are built under the panel's itemsRoot, one per RobotElements entry. Each is
            // named and labelled with the element name, with the label moved to the front.
            Transform root = Find(panel, "itemsRoot");
            foreach (EElementType element in RobotElements)
                Engine.Build<ElementPanelItem>(element.ToString(), root, e =>
                {
                    Inspector.Set(e, "elementType", element);
                    Inspector.Set(e, "elementsSettings", ElementsSettings());
                    Text(e.transform, "label", element.ToString()).transform.SetAsFirstSibling();
                    Text(Find(e, "selectorRoot"), "selected", "(selected)");
                });
        }

        static void BigView(BigRobotView view)
        {
            // The big robot view shares the cached element and robot settings and gets one site
            // image per site.
            Inspector.Set(view, "elementsSettings", ElementsSettings());
            Inspector.Set(view, "robotsSettings", BattleRobotData());
            Inspector.Set(view, "siteImages", Sites(site => new BigRobotView.SiteImage { siteType = site, siteTexture = Blank() }));
            Under(view, "robotNameRoot", "titleText");
            Under(view, "robotLevelRoot", "levelText", "levelValueImage");
            Under(view, "siteIconRoot", "siteImage");
            Transform charge = Find(view, "robotChargeRoot"), stats = Find(view, "battleStatsRoot");
            // Charge and battle stats get plain captions, each built before the value texts are
            // moved under the same roots.
            Text(charge, "chargeLabel", "Charge");
            Under(view, "robotChargeRoot", "chargeText", "chargeImage");
            Text(stats, "wonLabel", "Won");
            Under(view, "battleStatsRoot", "wonValueText");
            Text(stats, "lostLabel", "Lost");
            Under(view, "battleStatsRoot", "lostValueText");
        }

        // A part slot of the robot profile: a button that selects it.
        static void PartSlot(RobotProfileScreen screen, string field, string label)
        {
            // A Button is added to the slot and wired to its OnSlotClick. The "(selected)" text
            // sits in selectedImage, so it shows with that image.
            RPPartSlot slot = (RPPartSlot)Inspector.Get(screen, field);
            Inspector.Set(slot, "itemsSettings", ItemsSettings());
            Button button = slot.gameObject.AddComponent<Button>();
            Text(slot.transform, "label", label);
            Text(Find(slot, "selectedImage"), "selected", "(selected)");
            Wire(slot, button, "OnSlotClick");
        }

        static void Dropdown(Component screen, string field, string label)
        {
            // The caption is built on the screen and the dropdown is then moved to the last child,
            // so it comes after its caption among the screen's children built so far.
            CurrenciesDropdown dropdown = (CurrenciesDropdown)Inspector.Get(screen, field);
            Text(screen.transform, field + "Label", label);
            dropdown.transform.SetAsLastSibling();
            Inspector.Set(dropdown, "currenciesSettings", CurrenciesSettings());
            // contentRoot replaces the original contentItemsRoot, which is hidden. Five currency
            // items are built into contentRoot, and the whole list is hidden until opened.
            RectTransform content = (RectTransform)Find(dropdown, "contentRoot");
            Find(dropdown, "contentItemsRoot").gameObject.SetActive(false);
            Inspector.Set(dropdown, "contentItemsRoot", content);
            foreach (ECurrencyType type in new[] { ECurrencyType.Nova, ECurrencyType.Utri, ECurrencyType.Amel, ECurrencyType.Onry, ECurrencyType.Drec })
                Engine.Build<CurrenciesDropdownItem>(type.ToString(), content, i =>
                {
                    Inspector.Set(i, "currencyType", type);
                    Inspector.Set(i, "currenciesSettings", CurrenciesSettings());
                    Text(i.transform, "name", type.ToString()).transform.SetAsFirstSibling();
                });
            content.gameObject.SetActive(false);
        }

        static void Specialization<T>(Transform parent, ToggleGroup group, string name, string description, Component screen, string handler, Action<T> setup)
            where T : SpecializationItem
        {
            // Each item gets a Toggle that starts off and joins the group, so at most one item in
            // a group is on. A toggle change calls the item's OnItemSelected, and the item's
            // OnSelected event calls the screen handler.
            Engine.Build<T>(name, parent, item =>
            {
                Inspector.Set(item, "description", description);
                Toggle toggle = item.gameObject.AddComponent<Toggle>();
                toggle.isOn = false;
                toggle.group = group;
                Ui.Wire(toggle.onValueChanged, item, "OnItemSelected");
                Ui.Wire((UnityEventBase)Inspector.Get(item, "OnSelected"), screen, handler);
                // setup runs after the shared wiring, so it can set type-specific members. The
                // selection visuals are then hidden so every item starts unselected.
                setup(item);
                Find(item, "blurSelected").gameObject.SetActive(false);
                Find(item, "arrowSelected").gameObject.SetActive(false);
            });
        }

        // A caption followed by the value text that the field names.
        static void Row(Component root, string field, string caption)
        {
            // The caption is built in the value's parent, and the value is then moved to the end.
            // With Row(p, "hpValue", "Charge"), "hpValueLabel" comes before hpValue.
            Transform value = Find(root, field);
            Text(value.parent, field + "Label", caption);
            value.SetAsLastSibling();
        }

        // The content object of a ScrollRect, which the lists fill.
        static ScrollRect ScrollContent(Component owner, string field)
        {
            ScrollRect scroll = (ScrollRect)Inspector.Get(owner, field);
            // A new plain GameObject is created for the content. The next lines make sure it has a
            // RectTransform before it becomes the ScrollRect's content, since content must be a
            // RectTransform.
            var go = new GameObject("content");
            go.transform.SetParent(scroll.transform, false);
            scroll.content = go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
            return scroll;
        }
    }
}
