/*
 * Builds the debug tools: the cheat screen with a map for picking a position, the debug menu scene
 * object and the battle log prefab. Each gets labelled buttons wired to handlers by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Talnotor.Play
{
    // Debug tools: the cheat screen with its map, the world's debug menu, the battle log overlay.
    public static partial class Scenes
    {
        static partial void DebugScreens()
        {
            Screen<CheatScreen>(EScreenType.CheatScreen, c =>
            {
                Text(c.transform, "title", "Cheats");
                // The cheat map is built under the cheat screen's map child, with an OnlineMaps
                // component added to the same object.
                CheatMap map = Engine.Build<CheatMap>("cheatMap", c.cheatMapScreen.transform, m => m.gameObject.AddComponent<OnlineMaps>());
                // The latitude and longitude fields are moved under captioned Texts so each value
                // shows with its name.
                map.latText.transform.SetParent(Text(map.transform, "latCaption", "Map lat").transform, false);
                map.longText.transform.SetParent(Text(map.transform, "longCaption", "Map lng").transform, false);
                LabelledButton(map.transform, "showPosButton", "Show", map, "OnShowPosBtnClick");
                LabelledButton(map.transform, "setPositionButton", "Set position", map, "OnSetPositionBtnClick");
                c.cheatMapScreen.SetActive(false);
                LabelledButton(c.transform, "showMapButton", "Map", c, "OnShowMapBtnClick");
                LabelledButton(c.transform, "backButton", "Back", c, "OnBackBtnClick");
            });
        }

        static void DebugScene()
        {
            Engine.Build<DebugMenu>("DebugMenu", null, d =>
            {
                Transform root = ((GameObject)Inspector.Get(d, "RootPanel")).transform;
                // The menu text goes under the menu button, then the button and the debug panel go
                // under the root panel.
                Find(d, "MenuBtnText").SetParent(Find(d, "MenuBtn"), false);
                Find(d, "MenuBtn").SetParent(root, false);
                Find(d, "DebugPanel").SetParent(root, false);
                Ui.Wire(((Button)Inspector.Get(d, "MenuBtn")).onClick, d, "Toggle");
                LabelledButton(Find(d, "DebugPanel"), "allRobotsButton", "All robots", d, "GetAllRobots");
            });
        }

        static GameObject BattleLogPrefab()
        {
            // Each battle log line is a plain Text prefab.
            return Engine.BuildPrefab<BattleLog>("BattleLog", b => Inspector.Set(b, "battleLogItemPref", Engine.BuildPrefab<Text>("BattleLogItem").gameObject)).gameObject;
        }
    }
}
