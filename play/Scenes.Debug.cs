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
                DebugText(c.transform, "title", "Cheats");
                CheatMap map = Engine.Build<CheatMap>("cheatMap", c.cheatMapScreen.transform, m => m.gameObject.AddComponent<OnlineMaps>());
                map.latText.transform.SetParent(DebugText(map.transform, "latCaption", "Map lat").transform, false);
                map.longText.transform.SetParent(DebugText(map.transform, "longCaption", "Map lng").transform, false);
                DebugButton(map, map.transform, "showPosButton", "Show", "OnShowPosBtnClick");
                DebugButton(map, map.transform, "setPositionButton", "Set position", "OnSetPositionBtnClick");
                c.cheatMapScreen.SetActive(false);
                DebugButton(c, c.transform, "showMapButton", "Map", "OnShowMapBtnClick");
                DebugButton(c, c.transform, "backButton", "Back", "OnBackBtnClick");
            });
        }

        static void DebugScene()
        {
            Engine.Build<DebugMenu>("DebugMenu", null, d =>
            {
                Transform root = ((GameObject)Inspector.Get(d, "RootPanel")).transform;
                Find(d, "MenuBtnText").SetParent(Find(d, "MenuBtn"), false);
                Find(d, "MenuBtn").SetParent(root, false);
                Find(d, "DebugPanel").SetParent(root, false);
                Ui.Wire(((Button)Inspector.Get(d, "MenuBtn")).onClick, d, "Toggle");
                DebugButton(d, Find(d, "DebugPanel"), "allRobotsButton", "All robots", "GetAllRobots");
            });
        }

        static GameObject BattleLogPrefab()
        {
            return Engine.BuildPrefab<BattleLog>("BattleLog", b => Inspector.Set(b, "battleLogItemPref", Engine.BuildPrefab<Text>("BattleLogItem").gameObject)).gameObject;
        }

        static void DebugButton(Component target, Transform parent, string name, string label, string method)
        {
            Button button = Engine.Build<Button>(name, parent);
            DebugText(button.transform, "label", label);
            Ui.Wire(button.onClick, target, method);
        }

        static Text DebugText(Transform parent, string name, string value)
        {
            Text text = Engine.Build<Text>(name, parent);
            text.text = value;
            return text;
        }
    }
}
