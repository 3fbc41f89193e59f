/*
 * Builds the game's scenes in code. Register clears the cached assets, maps each scene name to a
 * builder for Engine, and installs Game.Open, which opens a popup or screen by name and returns an
 * error string or null. InitScene creates the manager objects and fills their serialized fields
 * through Inspector.Set with assets from Settings and Screens. Those two build their
 * ScriptableObject once and cache it in a static field, so every caller gets the same instance
 * until Register runs again. Screens stores its asset before calling the area methods, because
 * Screen and Popup add each prefab to it; the remaining helpers lay out and wire prefab
 * hierarchies.
 */
using System.Collections.Generic;
using System.Linq;
using Talnotor.DataTemplates;
using Talnotor.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Talnotor.Play
{
    // The contents of the scenes that the game loads, as Unity's scenes and prefabs held them.
    public static partial class Scenes
    {
        /// <summary>
        /// Built lazily by Settings() and Screens(); null means the asset has not been built yet.
        /// </summary>
        static Settings settings;
        static ScreensData screens;

        public static void Register()
        {
            // Clearing the caches makes the next InitScene build fresh assets instead of reusing
            // ones from an earlier registration.
            settings = null;
            screens = null;
            Engine.RegisterScene("FirstInitScene", () => Engine.Build<FirstInitScene>("FirstInitScene"));
            Engine.RegisterScene("InitScene", InitScene);
            Engine.RegisterScene("MainMenu", MainMenu);
            // Loading WorldScene runs WorldScene and then DebugScene into the same scene.
            Engine.RegisterScene("WorldScene", () =>
            {
                WorldScene();
                DebugScene();
            });
            Engine.RegisterScene("BattleSceneNew", () => BattleScene());
            // The popups that no screen of the game opens show the data that the game holds: the first robot of the roster,
            // the player's own profile, the price of the shop's first item.
            Game.Open = name =>
            {
                // Named popups are tried first. A name that Unopened does not handle, or whose
                // guard fails, falls through to the screen lookup.
                System.Action popup = Unopened(name);
                if (popup != null)
                {
                    popup();
                    return null;
                }
                // Returns null on success. For "Foo", with no such enum member, the result is "no
                // screen type Foo", while a valid name whose ShowScreen returns null gives "no
                // screen for" plus the name. Enum.TryParse is case-sensitive here and also accepts
                // numeric strings.
                return !System.Enum.TryParse(name, out EScreenType type) ? "no screen type " + name
                    : ScreensManager.ShowScreen(type) == null ? "no screen for " + name : null;
            };
        }

        /// <summary>
        /// Returns an action that opens the named popup, or null. The roster and profile are read
        /// when the action runs, but item is fixed when the action is created.
        /// </summary>
        static System.Action Unopened(string name)
        {
            // The shop item is looked up for every name, even names that do not need it; a null
            // list gives no item.
            var shop = GameData.Instance.MarketItemsList;
            // Takes the first item of the first non-empty group, in the order that Values
            // enumerates them.
            MarketItem item = shop == null ? null : shop.Values.SelectMany(x => x).FirstOrDefault();
            switch (name)
            {
                // With an empty roster the guard fails, and the name is treated as a screen type
                // instead.
                case "RobotStatisticsPopup" when GameData.Instance.Robots.Count > 0:
                    return () => ScreensManager.ShowRobotStatisticsPopup(GameData.Instance.Robots[0]);
                case "PlayerStatisticsPopup":
                    return () => ScreensManager.ShowPlayerStatisticsPopup(GameData.MyProfile);
                case "PlayerStatisticsChatPopup":
                    return () => ScreensManager.ShowPlayerStatisticsChatPopup(GameData.MyProfile);
                // Without a shop item, PricePopup also falls through to the screen lookup.
                case "PricePopup" when item != null:
                    // The popup shows every currency; those that the item does not cost are 0.
                    return () => ScreensManager.ShowPricePopup(item.ItemId, string.Empty, System.Enum.GetValues(typeof(ECurrencyType)).Cast<ECurrencyType>()
                        .ToDictionary(c => c, c => item.Price.TryGetValue(c, out int value) ? value : 0));
                case "ThreeButtonsPopup":
                    return () => ScreensManager.ShowThreeButtonsPopup(string.Empty, string.Empty);
            }
            return null;
        }

        // Each area composes its own scenes, screens and prefabs in a file of its own.
        static partial void WorldScene();
        /// <summary>
        /// The compiler drops a partial method that has no implementing part, together with every
        /// call to it, so an area left out builds nothing.
        /// </summary>
        static partial void BattleScene();
        static partial void SignInScreens();
        static partial void MapScreens();
        static partial void RobotScreens();
        static partial void MarketScreens();
        static partial void PlayerScreens();
        static partial void ChatScreens();
        static partial void DuelScreens();
        static partial void BattleScreens();
        static partial void DebugScreens();

        /// <summary>
        /// Builds the init scene's managers in order. Settings() is first called here for
        /// TalnotorManager, and SignInScreens later writes its maintenance fields into that same
        /// cached asset while ScreensManager is built.
        /// </summary>
        static void InitScene()
        {
            Engine.Build<Camera>("Main Camera", null, c => c.tag = "MainCamera");
            Engine.Build<TalnotorManager>("TalnotorManager", null, t => Inspector.Set(t, "ingameSettings", Settings()));
            // File.ReadAllText throws if Localization.json is not in the program's base directory.
            Engine.Build<LocalizationManager>("LocalizationManager", null,
                l => Inspector.Set(l, "defaultData", System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Localization.json"))));
            // A blank settings instance, with every field at its default.
            Engine.Build<GameSparksManager>("GameSparksManager", null,
                g => Inspector.Set(g, "prodSettings", ScriptableObject.CreateInstance<GameSparksSettings>()));
            Engine.Build<Cheat>("Cheat", null, c => Inspector.Set(c, "battleLogPref", BattleLogPrefab()));
            Engine.Build<ConnectionServicesManager>("ConnectionServicesManager");
            Engine.Build<GPSManager>("GPSManager");
            Engine.Build<FacebookManager>("FacebookManager");
            Engine.Build<ChatManager>("ChatManager");
            Engine.Build<IAPManager>("IAPManager");
            Engine.Build<ScreensManager>("ScreensManager", null, s =>
            {
                // The first time Screens() runs, it builds every screen and popup prefab from
                // inside this setup.
                Inspector.Set(s, "Screens", Screens());
                // One canvas per popup layer, each a child of the manager.
                Inspector.Set(s, "PopupsCanvases", new List<ScreensManager.PopupCanvases>
                {
                    PopupCanvas(s, ScreensManager.EPopupLayer.Map, "mapPopupsCanvas"),
                    PopupCanvas(s, ScreensManager.EPopupLayer.UI, "uiPopupsCanvas"),
                });
            });
            Engine.Build<SoundManager>("SoundManager", null, s => Inspector.Set(s, "settings", Sounds()));
            Engine.Build<Initialization>("Initialization");
        }

        /// <summary>
        /// Loading MainMenu adds no objects of its own.
        /// </summary>
        static void MainMenu()
        {
        }

        static ScreensManager.PopupCanvases PopupCanvas(ScreensManager manager, ScreensManager.EPopupLayer layer, string name)
        {
            var canvas = new GameObject(name).AddComponent<Canvas>();
            // Passing false keeps the canvas's local position, rotation and scale as created
            // instead of adjusting them to keep its world placement.
            canvas.transform.SetParent(manager.transform, false);
            return new ScreensManager.PopupCanvases { layer = layer, popupsCanvas = canvas };
        }

        static Settings Settings()
        {
            if (settings != null)
                return settings;
            settings = ScriptableObject.CreateInstance<Settings>();
            // One waiting-screen prefab, with its message text reached through the messageText
            // field.
            Inspector.Set(settings, "waitingScreens", new List<BasicWaitingScreen> { Engine.BuildPrefab<BasicWaitingScreen>("WaitingScreen",
                w => ((UnityEngine.UI.Text)Inspector.Get(w, "messageText")).text = "Please wait...") });
            return settings;
        }

        static ScreensData Screens()
        {
            if (screens != null)
                return screens;
            // Assigned before the area methods run, because Screen and Popup add to screens, which
            // is still null before this line.
            screens = ScriptableObject.CreateInstance<ScreensData>();
            Screen<ComingSoonScreen>(EScreenType.ComingSoonScreen, c =>
            {
                PlayerText(c, null, "title", "Coming soon");
                ScreenButton(c, null, "backButton", "Back", "GoBack");
            });
            SignInScreens();
            MapScreens();
            RobotScreens();
            MarketScreens();
            PlayerScreens();
            ChatScreens();
            DuelScreens();
            BattleScreens();
            DebugScreens();
            return screens;
        }

        static T Screen<T>(EScreenType type, System.Action<T> setup = null) where T : Component
        {
            // The prefab takes its name from the enum member, so EScreenType.LoginScreen builds
            // "LoginScreen", and setup is passed to BuildPrefab to shape it.
            T prefab = Engine.BuildPrefab<T>(type.ToString(), setup);
            screens.ScreenPrefabs.Add(new ScreenData { ScreenType = type, PrefabObject = prefab.gameObject });
            return prefab;
        }

        static T Popup<T>(EPopupType type, System.Action<T> setup = null) where T : Component
        {
            T prefab = Engine.BuildPrefab<T>(type.ToString(), setup);
            screens.PopupPrefabs.Add(new PopupData { PopupType = type, PrefabObject = prefab.gameObject });
            return prefab;
        }
    
        // Blank art: sprites, like every asset here, are placeholders.
        static Sprite Blank()
        {
            // A 2 by 2 texture used whole, with the sprite's pivot at the bottom-left corner.
            return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        }

        // A text child that shows a value, as a label or caption in the prefab.
        static Text Text(Transform parent, string name, string value)
        {
            Text text = Engine.Build<Text>(name, parent);
            text.text = value;
            return text;
        }

        // A button with its label, wired to target's method as the inspector wired it.
        static Button LabelledButton(Transform parent, string name, string label, Component target, string method)
        {
            // The label child is always named "label", which is the name Localized looks for when
            // the button has no Text of its own.
            Button button = Engine.Build<Button>(name, parent);
            Text(button.transform, "label", label);
            Ui.Wire(button.onClick, target, method);
            return button;
        }

        static Button LabelledButton(Component parent, string name, string label, Component target, string method)
        {
            return LabelledButton(parent.transform, name, label, target, method);
        }

        // The same under the prefab's root or under its child named parent, wired to the root.
        static void ScreenButton(Component root, string parent, string name, string label, string method)
        {
            // With a parent name, the button is a new child of that descendant, found at any
            // depth. Either way, the handler is a method on root.
            Button button = parent == null ? Engine.Build<Button>(name, root.transform) : Child<Button>(root, parent, name);
            Text(button.transform, "label", label);
            Wire(root, button, method);
        }

        // Labels that the prefab localized: each shows the string table's text for its key in the chosen language.
        static void Localized(Component root, params string[] namesAndKeys)
        {
            // Steps by two over name, key pairs: ("playButton", "screen.mainmenu.button.play")
            // puts that key on playButton's text. An odd count makes the last i + 1 run past the
            // array.
            for (int i = 0; i < namesAndKeys.Length; i += 2)
            {
                Transform named = Find(root, namesAndKeys[i]);
                // A named object without its own Text uses its direct child "label". If that is
                // missing too, the next line fails on null.
                Transform label = named.GetComponent<Text>() != null ? named : named.Find("label");
                Inspector.Set(label.gameObject.AddComponent<LocalizedUIText>(), "key", namesAndKeys[i + 1]);
            }
        }

        // Prefab layout: the children named after serialized fields, moved under the panel that holds them.
        static void Under(Component root, string panel, params string[] children)
        {
            // Transform.Find without a slash looks only at direct children, so panel and every
            // child must sit directly under root when this runs, and SetParent with false keeps
            // their local layout.
            Transform parent = root.transform.Find(panel);
            foreach (string child in children)
                root.transform.Find(child).SetParent(parent, false);
        }

        // A button's label text, moved under the button.
        static void Label(Component root, string button, string text, string value)
        {
            // The text must still be a direct child of root, while the button is found at any
            // depth. A second call for the same text finds nothing, because the text has already
            // moved.
            Transform label = root.transform.Find(text);
            label.SetParent(Find(root, button), false);
            label.GetComponent<Text>().text = value;
        }

        static void Wire(Component root, string button, string method)
        {
            // Fails with a null reference if the named object has no Button.
            Wire(root, Find(root, button).GetComponent<Button>(), method);
        }

        static void Wire(Component root, Button button, string method)
        {
            Ui.Wire(button.onClick, root, method);
        }

        static T Child<T>(Component root, string parent, string name) where T : Component
        {
            // Always makes a new object, even when parent already has a child with this name.
            var go = new GameObject(name);
            go.transform.SetParent(Find(root, parent), false);
            return go.AddComponent<T>();
        }

        static Transform Find(Component root, string name)
        {
            // Searches depth-first from root itself, including inactive objects, and returns the
            // first name match; root's own name counts too.
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                if (t.name == name)
                    return t;
            // A missing name throws here instead of returning null.
            throw new System.ArgumentException(root.name + " has no child " + name);
        }
    }
}
