/*
 * Builds the world map scene and the map HUD and screens. Map object views are labelled blanks
 * whose object names are made by ClickName, so the text command `click` can target them by name.
 * The navigation HUD tracks four kinds of object through mark prefabs made here. Settings are
 * ScriptableObjects filled in code.
 */
using System.Collections.Generic;
using MapzenGo.Models;
using MapzenGo.Models.Plugins;
using PathologicalGames;
using Talnotor.DataTemplates;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Talnotor.Play
{
    // The world map: the "WorldScene" and its HUD, as the scene and the map prefabs held them.
    public static partial class Scenes
    {
        static partial void WorldScene()
        {
            // One default style is enough for the styles manager.
            Engine.Build<StylesManager>("StylesManager", null, s => Inspector.Set(s, "styles", new List<MapStyleData> { new MapStyleData() }));
            Engine.Build<TileManager>("Map", null, t =>
            {
                // The terrain mask camera gets an orthographic size of 600.
                Engine.Build<MapTerrainPlugin>("MapTerrainPlugin", t.transform, p => ((Camera)Inspector.Get(p, "maskProjectionCam")).orthographicSize = 600);
                Engine.Build<HomeBasePlugin>("HomeBasePlugin", t.transform, h => Inspector.Set(h, "basePrefab", MapView<MapHomeBaseView>("base", "Home base")));
                Engine.Build<NomadMarketPlugin>("NomadMarketPlugin", t.transform, n => Inspector.Set(n, "marketPrefab", MapView<MapNomadMarketView>("market", "Nomad market")));
            });
            Engine.Build<SpawnPool>("MapObjectsPool");
            Engine.Build<SpawnPool>("ResourcesPool");
            // The avatar is built before the camera, whose controller needs its object and model
            // root.
            PlayerAvatar avatar = Engine.Build<PlayerAvatar>("PlayerAvatar", null, p =>
            {
                p.gameObject.AddComponent<SphereCollider>().radius = 1f;
                p.gameObject.AddComponent<Interactor>();
            });
            Engine.Build<Camera>("Main Camera", null, c =>
            {
                c.tag = "MainCamera";
                c.gameObject.AddComponent<CameraController>();
                CameraController cc = c.GetComponent<CameraController>();
                cc.character = avatar.gameObject;
                cc.characterModelRoot = avatar.Root.transform;
                // Curve endpoints: distance 60 to 300, height 40 to 250, model zoom 1 to 3, each
                // over time 0 to 1.
                cc.distanceCurve = new AnimationCurve(new Keyframe(0, 60), new Keyframe(1, 300));
                cc.heightCurve = new AnimationCurve(new Keyframe(0, 40), new Keyframe(1, 250));
                cc.playerModelZoomCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 3));
            });
            Engine.Build<MapObjectManager>("MapObjectManager", null, m =>
            {
                // Item, resource and structure views get no label of their own. Instead each
                // kind's model gets one, e.g. "Robot part" in an object named "RobotPart".
                m.itemPrefab = MapView<MapItemView>("item", null, v => MapModels(v, "partsModelPrefab", "Robot part", "powerUpModelPrefab", "Power-up",
                    "instantPowerUpModelPrefab", "Instant power-up", "questItemModelPrefab", "Artifact", "weaponModelPrefab", "Weapon")).gameObject;
                m.portalPrefab = MapView<MapPortalView>("portal", "Portal").gameObject;
                m.resourcePrefab = MapView<MapResourceView>("resource", null, v => MapModels(v, "novasModelPrefab", "Nova", "utrianModelPrefab", "Utrian",
                    "ameliniumModelPrefab", "Amelinium", "onryxModelPrefab", "Onryx", "dreciumModelPrefab", "Drecium")).gameObject;
                m.structurePrefab = MapView<MapStructureView>("structure", null, v => MapModels(v, "robotFactorModelPrefab", "Robotic factory",
                    "chargeStationModelPrefab", "Charge station")).gameObject;
                m.robotPrefab = MapView<MapRobotView>("robot", "Wild robot").gameObject;
                // The setup runs after MapView adds the SphereCollider, so it finds the collider
                // and widens it to 15.
                m.neutralRobotPrefab = MapView<MapNeutralRobotView>("neutralRobot", "Neutral robot", n => n.GetComponent<SphereCollider>().radius = 15f).gameObject;
                m.nomadMarketPrefab = MapView<MapNomadMarketView>("market", "Nomad market").gameObject;
            });
            Engine.Build<GameMapManager>("GameMapManager");
            Engine.Build<NavigationHUD>("NavigationHUD", null, n => Inspector.Set(n, "settings", NavSettings()));
            Engine.Build<InputManager>("InputManager");
            Engine.Build<QuestManager>("QuestManager");
        }

        static partial void MapScreens()
        {
            screens.prefabHUD = Engine.BuildPrefab<MapUI>("MapUI", m =>
            {
                // The resource container gets its own Canvas.
                Find(m, "resourcePanelContainer").gameObject.AddComponent<Canvas>();
                CurrencyPanel currency = (CurrencyPanel)Inspector.Get(m, "resourcePanelPrefab");
                Inspector.Set(currency, "currenciesSettings", CurrenciesSettings());
                // The currency panel shows six digits, and its only button opens the shop.
                Inspector.Set(currency, "digitsNumber", 6);
                Inspector.Set(currency, "buttons", new List<MapPanel.PanelButton> { HudButton(currency, EScreenType.MarketShopScreen, "shopButton", "Shop") });
                MapPanel bottom = (MapPanel)Inspector.Get(m, "bottomPanelPrefab");
                // Each HUD button is tied to the screen type it opens. The base button starts
                // hidden.
                Inspector.Set(bottom, "buttons", new List<MapPanel.PanelButton>
                {
                    HudButton(bottom, EScreenType.ProfileScreen, "mapProfileButton", "Profile"),
                    HudButton(bottom, EScreenType.HomeBaseScreen, "baseButton", "Base", false),
                    HudButton(bottom, EScreenType.ChatScreen, "chatButton", "Chat"),
                    HudButton(bottom, EScreenType.QuestsScreen, "questsButton", "Quests"),
                    HudButton(bottom, EScreenType.ActionLogScreen, "actionLogButton", "Log"),
                    HudButton(bottom, EScreenType.ArtifactGalleryScreen, "artifactsButton", "Artifacts"),
                    HudButton(bottom, EScreenType.MainMenuScreen, "mainMenuButton", "Menu"),
                });
                // The party panel is built new with both buttons hidden and listed as the HUD's
                // persistent panel.
                MapPanel party = Engine.Build<MapPanel>("partyPanel", m.transform);
                Inspector.Set(party, "buttons", new List<MapPanel.PanelButton>
                {
                    HudButton(party, EScreenType.FriendProfileScreen, "friendProfileButton", "Friend", false),
                    HudButton(party, EScreenType.LeaveSquadScren, "exitPartyButton", "Leave squad", false),
                });
                Inspector.Set(m, "persistentPanels", new List<MapPanel> { party });
            }).gameObject;
            Screen<QuestsScreen>(EScreenType.QuestsScreen, q =>
            {
                QuestsElementUI quest = (QuestsElementUI)Inspector.Get(q, "questPrefab");
                Text(Find(quest, "expanderButton"), "label", "Rules");
                Text(Find(quest, "doneToggle"), "label", "Done");
                Text(Find((QuestRuleUI)Inspector.Get(quest, "rulePrefab"), "doneToggle"), "label", "Done");
                Text(Child<Button>(q, q.name, "backButton").transform, "label", "Back");
                Wire(q, "backButton", "GoBack");
            });
            Screen<ElementAssigningScreen>(EScreenType.ElementAssigningScreen, e =>
            {
                // The message goes before the elements panel and the OK button.
                Text(e.transform, "message", "Choose the robot's element").transform.SetAsFirstSibling();
                ElementFilter((ElementsPanel)Inspector.Get(e, "elementsPanel"));
                Text(Child<Button>(e, e.name, "okButton").transform, "label", "OK");
                Wire(e, "okButton", "OnOkBtnClick");
            });
            Screen<PortalTravelConfirmScreen>(EScreenType.PortalTravelConfirmScreen, p =>
            {
                Text(p.transform, "message", "Travel through the portal?");
                Text(Child<Button>(p, p.name, "confirmTravelButton").transform, "label", "Travel");
                Text(Child<Button>(p, p.name, "remainButton").transform, "label", "Stay");
                Wire(p, "confirmTravelButton", "OnConfirmTravelBtnClick");
                Wire(p, "remainButton", "OnRemainBtnClick");
            });
        }

        // A map object's view: a sphere trigger, its model (a labelled blank) under the click catcher.
        static T MapView<T>(string name, string label, System.Action<T> setup = null) where T : Component
        {
            // Every view gets a sphere trigger. If it has a clickCatcher, the model moves under it
            // and the label goes there too; otherwise the label goes on the view itself. The
            // caller's setup runs last, after the collider exists.
            return Engine.BuildPrefab<T>(name, v =>
            {
                v.gameObject.AddComponent<SphereCollider>();
                Transform catcher = v.transform.Find("clickCatcher");
                if (catcher != null)
                {
                    Transform model = v.transform.Find("modelRoot");
                    if (model != null)
                        model.SetParent(catcher, false);
                    if (label != null)
                        Text(catcher, ClickName(label), label);
                }
                else if (label != null)
                    Text(v.transform, ClickName(label), label);
                setup?.Invoke(v);
            });
        }

        // The model prefabs that a view spawns by kind, each showing its kind.
        static void MapModels(Component view, params string[] fieldsAndLabels)
        {
            // Pairs of field name and label. Each field's model object gets a Text whose object
            // name is ClickName of the label.
            for (int i = 0; i < fieldsAndLabels.Length; i += 2)
                Text(((GameObject)Inspector.Get(view, fieldsAndLabels[i])).transform, ClickName(fieldsAndLabels[i + 1]), fieldsAndLabels[i + 1]);
        }

        // A label's object name, as `click` takes it: "Robot part" -> "RobotPart".
        static string ClickName(string label)
        {
            // Splits on single spaces and upper-cases each word's first letter. "Instant power-up"
            // gives "InstantPower-up". Every word needs at least one character for w[0], so the
            // label must not be empty or hold double spaces.
            return string.Concat(System.Array.ConvertAll(label.Split(' '), w => char.ToUpper(w[0]) + w.Substring(1)));
        }

        static MapPanel.PanelButton HudButton(MapPanel panel, EScreenType tag, string name, string label, bool shown = true)
        {
            // The button is found under the panel by the panel's name, labelled, and shown or
            // hidden by shown.
            Button button = Child<Button>(panel, panel.name, name);
            Text(button.transform, "label", label);
            button.gameObject.SetActive(shown);
            return new MapPanel.PanelButton { tag = tag, button = button };
        }

        static NavigationSettings NavSettings()
        {
            var settings = ScriptableObject.CreateInstance<NavigationSettings>();
            // Four tracked kinds. The portal uses subtype -1; the others use the base or structure
            // enum value.
            settings.TrackingSettings.Add(NavMark(EMapObjectType.Base, (int)EBaseType.Personal, "Base"));
            settings.TrackingSettings.Add(NavMark(EMapObjectType.Portal, -1, "Portal"));
            settings.TrackingSettings.Add(NavMark(EMapObjectType.Structure, (int)EStructureType.RobotFactory, "Factory"));
            settings.TrackingSettings.Add(NavMark(EMapObjectType.Structure, (int)EStructureType.ChargeStation, "Station"));
            return settings;
        }

        static NavigationSettings.NavigationData NavMark(EMapObjectType type, int subType, string label)
        {
            // One mark prefab per entry, its label placed first, with a blank icon and an
            // elevation of 5.
            NavigationMark mark = Engine.BuildPrefab<NavigationMark>("mark", n => Text(n.transform, "label", label).transform.SetAsFirstSibling());
            return new NavigationSettings.NavigationData { ObjectType = type, SubType = subType, Icon = Blank(), Prefab = mark, MarkElevation = 5 };
        }
    }
}
