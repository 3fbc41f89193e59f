/*
 * Builds the fight's scene objects and the battle screens' prefabs. Their private serialized
 * fields are filled through Inspector.Get and Inspector.Set, and lists are completed one entry per
 * enum value. Text labels are added so the text UI can show and find buttons and markers. Buttons
 * are wired by handler method name. Settings objects are ScriptableObject instances created in
 * code, with blank sprites where art would go.
 */
using System.Collections.Generic;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Battle;
using Talnotor.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

namespace Talnotor.Play
{
    // The fight: "BattleSceneNew" (camera, controller, field with the robots' places, effects), the battle HUD,
    // the assist-skill picker, the countdown, the info and statistics popups and the after-battle statistics.
    public static partial class Scenes
    {
        static partial void BattleScene()
        {
            // The MainCamera tag is what Unity's Camera.main looks up.
            Camera camera = Engine.Build<Camera>("Main Camera", null, c => c.tag = "MainCamera");
            // This animator, added to the camera, is handed to the controller as its
            // cameraAnimator.
            Animator cameraAnimator = camera.gameObject.AddComponent<Animator>();
            Engine.Build<BattleController>("BattleController", null, b => Inspector.Set(b, "cameraAnimator", cameraAnimator));
            Engine.Build<AnimationBattleController>("AnimationBattleController", null, a => Inspector.Set(a, "effectsSettings", Effects()));
            Engine.Build<BattleFieldManager>("BattleFieldManager", null, f =>
            {
                Inspector.Set(f, "robotPrefab", BattleRobotPrefab());
                foreach (string team in new[] { "Ally", "Enemy" })
                {
                    // Four places a side: one robot takes the 2nd, two the 2nd and 3rd, three the first three, four all.
                    var places = new List<Transform>();
                    // Places are named Ally1..Ally4 and Enemy1..Enemy4, each a Text reading e.g.
                    // "Ally 1" so it shows on screen.
                    for (int i = 1; i <= 4; i++)
                        places.Add(Engine.Build<Text>(team + i, f.transform, t => t.text = team + " " + i).transform);
                    string side = team == "Ally" ? "our" : "enemy";
                    // The side word builds the field names ourRobotEvenPoints /
                    // enemyRobotEvenPoints. The even list gets all four places and the odd list,
                    // via GetRange(0, 3), the first three.
                    Inspector.Set(f, side + "RobotEvenPoints", places);
                    Inspector.Set(f, side + "RobotOddPoints", places.GetRange(0, 3));
                }
            });
        }

        static partial void BattleScreens()
        {
            // Caps a robot's name in the battle statistics at 12 characters.
            Inspector.Set(Settings(), "battleStatRobotNameLength", 12);
            Settings().WaitingScreens.Add(Engine.BuildPrefab<CountdownScreen>("CountdownScreen"));
            // The HUD is kept as a GameObject in screens.prefabBattleHUD rather than registered
            // through Screen.
            screens.prefabBattleHUD = Engine.BuildPrefab<BattleFieldUI>("BattleFieldScreen", h =>
            {
                var panel = (BattleChoosingActionPanel)Inspector.Get(h, "choosingActionPanel");
                // Attack, assist and booster are existing buttons found by name under the panel.
                // Skip and flee are built new; flee sits on the HUD itself. All are wired to
                // handlers on the HUD h.
                BattleButton(h, panel, "attackButton", "Attack", "OnAttackBtnClick");
                BattleButton(h, panel, "assistButton", "Assist", "OnAssistBtnClick");
                BattleButton(h, panel, "instantPowerUpButton", "Booster", "OnInstantPowerUpBtnClick");
                BattleButton(h, panel, Engine.Build<Button>("skipButton", panel.transform), "Skip", "OnSkipBtnClick");
                BattleButton(h, h, Engine.Build<Button>("fleeButton", h.transform), "Flee", "OnFleeBtnClick");
                var selected = (BattleSelectedSkillPanel)Inspector.Get(h, "selectedSkillPanel");
                Under(h, "selectedSkillPanel", "selectedSkillText");
                BattleButton(h, selected, Engine.Build<Button>("infoButton", selected.transform), "Info", "OnSkillInfoBtnClick");
                var categories = (List<BattleSelectedSkillPanel.BattleSkillsCcategorySettings>)Inspector.Get(selected, "skillsCcategoriesSettings");
                // One category entry per enum value, white with a blank icon, so every category
                // has an entry.
                foreach (BattleFieldUI.EBattleSkillsCcategory c in System.Enum.GetValues(typeof(BattleFieldUI.EBattleSkillsCcategory)))
                    categories.Add(new BattleSelectedSkillPanel.BattleSkillsCcategorySettings { skillsCcategory = c, color = Color.white, icon = Blank() });
                Inspector.Set(selected, "skillsSettings", SkillsSettings());
                Inspector.Set(selected, "itemsSettings", ItemsSettings());
                // Panel, selected-skill panel and timer all start inactive in the prefab.
                selected.gameObject.SetActive(false);
                panel.gameObject.SetActive(false);
                ((BattleTimer)Inspector.Get(h, "battleTimer")).gameObject.SetActive(false);
            }).gameObject;
            Screen<BattleChoosingAssistSkillScreen>(EScreenType.BattleChoosingAssistSkillScreen, s =>
            {
                // The back button is built on the screen and wired to the screen's own GoBack.
                BattleButton(s, s, Engine.Build<Button>("backButton", s.transform), "Back", "GoBack");
                ScrollRect scroll = (ScrollRect)Inspector.Get(s, "scrollRect");
                // The scroll rect gets a fresh RectTransform as its content for the items.
                scroll.content = Engine.Build<RectTransform>("content", scroll.transform);
                // The item's own Use and Info buttons call handlers on the item, not on the
                // screen.
                Inspector.Set(s, "skillItemPrefab", Engine.BuildPrefab<CSAssistSkillItem>("skillItem", i =>
                {
                    BattleIcon((CSSkillIconView)Inspector.Get(i, "skillIconView"));
                    BattleButton(i, i, "useButton", "Use", "OnUseBtnClick");
                    BattleButton(i, i, Engine.Build<Button>("infoButton", i.transform), "Info", "OnInfoBtnClick");
                }).gameObject);
            });
            Popup<SkillInfoPopup>(EPopupType.SkillInfoPopup, p =>
            {
                BattleIcon((CSSkillIconView)Inspector.Get(p, "skillIconView"));
                BattleIcon((CSSkillIconView)Inspector.Get(p, "weaponIconView"));
                // This icon view gets only skills settings, unlike the two CSSkillIconView fields,
                // which also get items settings.
                Inspector.Set(Inspector.Get(p, "instantPowerupIconView"), "skillsSettings", SkillsSettings());
                Under(p, "statsRoot", "levelText", "typeText");
                BattleButton(p, p, Engine.Build<Button>("okButton", p.transform), "OK", "OnOkBtnClick");
            });
            Popup<RobotBattleStatisticsPopup>(EPopupType.RobotBattleStatisticsPopup, p =>
            {
                Inspector.Set(p, "elementsSettings", ElementsSettings());
                BattleButton(p, p, Engine.Build<Button>("okButton", p.transform), "OK", "OnOkBtnClick");
            });
            Screen<AfterBattleStatisticsScreen>(EScreenType.AfterBattleStatisticsScreen, a =>
            {
                // Stat and resource rows share the ABSStatItem type but are separate prefabs.
                Inspector.Set(a, "statItemPrefab", Engine.BuildPrefab<ABSStatItem>("statItem").gameObject);
                Inspector.Set(a, "resourceItemPrefab", Engine.BuildPrefab<ABSStatItem>("resourceItem").gameObject);
                Inspector.Set(a, "ABSettings", AfterBattleSettings());
                Inspector.Set(a, "elementsSettings", ElementsSettings());
                Inspector.Set(a, "currenciesSettings", CurrenciesSettings());
                Under(a, "sbCaughtRobot", "caughtRobot", "joinedRobotText");
                // The caught-robot item gets its own elements and robot settings, as the screen's
                // do.
                ABRobotItem caught = (ABRobotItem)Inspector.Get(a, "caughtRobot");
                Inspector.Set(caught, "elementsSettings", ElementsSettings());
                Inspector.Set(caught, "robotsSettings", BattleRobotData());
                BattleButton(a, a, Engine.Build<Button>("okButton", a.transform), "OK", "OnOkBtnClick");
            });
        }

        // The robot on the field: its model, selection marker, health bar, vulnerability bar and floating values.
        static BattleRobot BattleRobotPrefab()
        {
            // The robot gets its settings before the marker and bars are labelled.
            return Engine.BuildPrefab<BattleRobot>("Robot", r =>
            {
                Inspector.Set(r, "robotSettings", BattleRobotData());
                // The selection marker lives in the robot's field "prefab". It and its acting icon
                // get text labels and both start hidden.
                SelectionMarker marker = (SelectionMarker)Inspector.Get(r, "prefab");
                Engine.Build<Text>("label", marker.transform, t => t.text = "marked");
                GameObject acting = (GameObject)Inspector.Get(marker, "activeIcon");
                Engine.Build<Text>("label", acting.transform, t => t.text = "acting");
                acting.SetActive(false);
                marker.gameObject.SetActive(false);
                GameObject vulnerability = (GameObject)Inspector.Get(r, "vulnerabilityRoot");
                var ranks = (System.Collections.IList)Inspector.Get(r, "vulnerabilityPositions");
                // One bar position per EVulnIndexType value. VulnerabilityBarPos is a non-public
                // nested type, so it is created by reflection and added through the untyped IList.
                foreach (EVulnIndexType rank in System.Enum.GetValues(typeof(EVulnIndexType)))
                {
                    object place = System.Activator.CreateInstance(typeof(BattleRobot).GetNestedType("VulnerabilityBarPos", System.Reflection.BindingFlags.NonPublic));
                    Inspector.Set(place, "vulnerabilityLevel", rank);
                    // Each rank's bar root is a Text named after the enum value, reading e.g.
                    // "vulnerability rank 2" for a value of 2.
                    Inspector.Set(place, "vulnerabilityBarRoot", Engine.Build<Text>(rank.ToString(), vulnerability.transform, t => t.text = "vulnerability rank " + (int)rank).gameObject);
                    ranks.Add(place);
                }
                Under(r, "vulnerabilityRoot", "vulnerabilitySlider");
                Engine.Build<Text>("label", ((GameObject)Inspector.Get(r, "vulnerabilitySlider")).transform, t => t.text = "<");
                // The whole vulnerability bar starts hidden.
                vulnerability.SetActive(false);
            });
        }

        // Effect prefabs of the skills, weapons and boosters that the fight plays.
        static EffectsSettings Effects()
        {
            // Three ids times three upgrade types make nine entries, all sharing one effect
            // prefab.
            var effects = ScriptableObject.CreateInstance<EffectsSettings>();
            var list = (List<EffectsSettings.EffectSettings>)Inspector.Get(effects, "effects");
            GameObject prefab = Engine.BuildPrefab<EffectController>("effect").gameObject;
            foreach (string id in new[] { "SK_Might", "WP_Blaster", "INPWR_Repair" })
                foreach (EUpgradeType type in new[] { EUpgradeType.inAtk, EUpgradeType.dmg, EUpgradeType.heal })
                    list.Add(new EffectsSettings.EffectSettings { id = id, effectType = type, prefab = prefab });
            return effects;
        }

        static AfterBattleStatisticSettings AfterBattleSettings()
        {
            // One result entry per EBattleResultType, each with a blank background, plus a blank
            // profile icon.
            var settings = ScriptableObject.CreateInstance<AfterBattleStatisticSettings>();
            var results = (List<AfterBattleStatisticSettings.BattleResult>)Inspector.Get(settings, "battleResults");
            foreach (AfterBattleStatisticSettings.EBattleResultType type in System.Enum.GetValues(typeof(AfterBattleStatisticSettings.EBattleResultType)))
                results.Add(new AfterBattleStatisticSettings.BattleResult { resultType = type, background = Blank() });
            Inspector.Set(settings, "profileIcon", Blank());
            return settings;
        }

        static void BattleIcon(CSSkillIconView icon)
        {
            Inspector.Set(icon, "skillsSettings", SkillsSettings());
            Inspector.Set(icon, "itemsSettings", ItemsSettings());
        }

        static void BattleButton(Component root, Component owner, string button, string label, string method)
        {
            // Finds an existing child named button under owner and takes its Button. root is where
            // the handler lives, owner where the button sits, e.g. the HUD and its action panel.
            BattleButton(root, owner, Find(owner, button).GetComponent<Button>(), label, method);
        }

        static void BattleButton(Component root, Component owner, Button button, string label, string method)
        {
            // The label is a Text child named "label" under the button, and its text is what the
            // screen shows.
            Engine.Build<Text>("label", button.transform, t => t.text = label);
            Wire(root, button, method);
        }
    }
}
