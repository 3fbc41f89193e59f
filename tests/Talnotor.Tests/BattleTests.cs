using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GameSparks.Api.Messages;
using GameSparksHost;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Battle;
using Talnotor.Play;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Talnotor.Tests
{
    /// <summary>
    /// Each test drives the game through Run.Do commands and asserts on the screen text each
    /// command returns.
    /// </summary>
    public class BattleTests
    {
        // The match starts as the combat preparation starts it: the real-time session of the match found, then the battle scene;
        // the server then sends the delay, the begin and my first turn (edit, if given, changes their data).
        static string Fight(Func<string, string> edit = null)
        {
            Run.World();
            MatchFoundMessage match = null;
            // The listener must be attached before match_found is pushed, or match stays null when
            // the real-time session is opened.
            GameSparksManager.Instance.MatchFoundListener += m => match = m;
            Push("match_found");
            GameSparksManager.RTManager.OpenRTSession(match);
            SceneManager.LoadScene("BattleSceneNew");
            // Only the start packet passes through edit; match_found is always pushed unchanged.
            Push("start", edit);
            return Run.Do("screen");
        }

        static void Push(string file, Func<string, string> edit = null)
        {
            string json = Data("battle/" + file);
            Server.Push(edit == null ? json : edit(json));
            // The short wait lets the game handle the pushed message before the next step reads
            // the screen.
            Run.Do("wait 0.1");
        }

        static string Data(string file, [CallerFilePath] string here = "")
        {
            // CallerFilePath makes the path relative to this source file, so "battle/start" reads
            // Data/battle/start.json beside it whatever the working directory.
            return File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "Data", file + ".json"));
        }

        static string[] Sent(int opCode)
        {
            // Real-time packets are recorded under "RT_" plus their opCode, in the order sent, so
            // Sent(1)[1] is the second packet of opCode 1.
            return Server.Received.Where(r => r.Key == "RT_" + opCode).Select(r => r.Json).ToArray();
        }

        [Fact]
        public void FightTakesTurnsWithAssistAttackAndBooster()
        {
            string screen = Fight();
            Assert.Contains("You move first", screen);
            Assert.Contains("Your move", screen);
            Assert.Contains("[instantPowerUpButton] Booster (disabled)", screen);

            screen = Run.Do("click assistButton");
            Assert.Contains("Might", screen);
            Assert.DoesNotContain("Fire armour", screen);
            screen = Run.Do("click useButton");
            Assert.Contains("[assistButton] Assist (disabled)", screen);
            // The assist goes out as the first opCode 1 packet, with the skill as a nested JSON
            // string under key 3 and an empty list under key 6.
            Assert.Contains("{\"3\":\"{\\\"skillId\\\":\\\"SK_Might\\\",\\\"stealSkillIds\\\":null}\",\"5\":\"robot-a\",\"6\":\"[]\"}", Sent(1)[0]);

            Assert.Contains("Blaster", Run.Do("click attackButton"));
            screen = Run.Do("click Enemy2/Robot(Clone)");
            // The attack on the clicked enemy is the second packet, and its key 6 lists that
            // robot.
            Assert.Contains("\"6\":\"[\\\"robot-r\\\"]\"", Sent(1)[1]);
            Assert.Contains("-18", screen);
            Assert.Contains("-12", screen);
            Assert.Contains("[instantPowerUpButton] Booster", screen);

            Run.Do("click instantPowerUpButton");
            screen = Run.Do("click Ally2/Robot(Clone)");
            Assert.Contains("+12", screen);
            Assert.Contains("[instantPowerUpButton] Booster (disabled)", screen);
            Assert.Contains("\"3\":\"{\\\"itemId\\\":\\\"INPWR_Repair\\\"}\"", Sent(1)[2]);
        }

        [Fact]
        public void WonMatchShowsRewardsAndCaughtRobotThenWorld()
        {
            Fight();
            Run.Do("click attackButton");
            Run.Do("click Enemy2/Robot(Clone)");
            Run.Do("click attackButton");
            string screen = Run.Do("click Enemy2/Robot(Clone)");
            Assert.Contains("Victory!", screen);
            Assert.Contains("Breeze has joined your team!", screen);
            // Spaces are removed so that only the line breaks between the name, the reward and the
            // count are checked.
            Assert.Contains("Blaze\n+25\n1", screen.Replace(" ", ""));
            Assert.Equal("Breeze", BattleController.Instance.BattleStatisticData.CaughtRobot.Name);

            screen = Run.Do("click okButton");
            Assert.DoesNotContain("Victory!", screen);
            // The wait gives the world scene time to come back after the result is closed.
            Assert.Contains("[questsButton] Quests", Run.Do("wait 2"));
        }

        [Fact]
        public void FleeingLosesTheMatch()
        {
            Fight();
            string screen = Run.Do("click fleeButton");
            Assert.Equal("{\"3\":0}", Sent(3)[0]);
            Assert.Contains("Defeat", screen);
            Assert.Contains("Charge your robots and try again.", screen);
            Assert.DoesNotContain("has joined", screen);
        }

        // Skipping hands the turn over; the next robot has no assist skill but one spell use, so the booster opens.
        [Fact]
        public void SkipPassesTheTurnAndLocksFollowTheNextRobot()
        {
            Fight();
            string screen = Run.Do("click skipButton");
            Assert.Equal("{}", Sent(2)[0]);
            Assert.Contains("-12", screen);
            Assert.Contains("[assistButton] Assist (disabled)", screen);
            // The line break right after Booster proves the button is not followed by
            // "(disabled)".
            Assert.Contains("[instantPowerUpButton] Booster\n", screen);
            Assert.Equal("robot-b", BattleController.Instance.CurrentRobotId);
        }

        // Team limits are known before the skills are counted; re-sent skills do not add up.
        [Fact]
        public void SkillCountsFollowTheTeamLimitsOfEachPacket()
        {
            Fight();
            RobotBattleData blaze = BattleController.Instance.CurrentBattleData.Robots["robot-a"];
            Assert.Equal(2, blaze.Skills["SK_Might"].Count);
            Run.Do("click assistButton");
            Run.Do("click useButton");
            // One use lowers the count from 2 to 1.
            Assert.Equal(1, blaze.Skills["SK_Might"].Count);
            Assert.Equal(2, blaze.CountAssistSkills);
        }

        [Fact]
        public void LongPressShowsTheRobotStatistics()
        {
            Fight();
            Run.Do("click assistButton");
            Run.Do("click useButton");
            string screen = Run.Do("hold Ally2/Robot(Clone)");
            Assert.Contains("HP 100/100", screen);
            Assert.Contains("Level 3", screen);
            Assert.Contains("• Might: attack", screen);
        }

        // An effect aimed at several robots plays on each of them.
        [Fact]
        public void EffectOnSeveralTargetsPlaysOnEachOfThem()
        {
            Fight();
            // Inspector reads the private field by name, so renaming the field breaks this test
            // only when it runs.
            var effects = (Transform)Inspector.Get(AnimationBattleController.Instance, "effectsPoolTransform");
            int before = effects.GetComponentsInChildren<EffectController>().Length;
            BattleRobot[] targets = { BattleFieldManager.Instance.GetBattleRobot("robot-a"), BattleFieldManager.Instance.GetBattleRobot("robot-b") };
            AnimationBattleController.Instance.PlayEffect("INPWR_Repair", EUpgradeType.heal, null, targets);
            // One effect per target: two targets give exactly two more effect objects.
            Assert.Equal(before + 2, effects.GetComponentsInChildren<EffectController>().Length);
        }

        // A robot of the battle data without a name takes the default name of its own element and type.
        [Fact]
        public void RobotWithoutNameTakesTheDefaultNameOfItsElement()
        {
            Fight();
            var data = new RobotBattleData { RobotId = "robot-n", Name = "", Element = EElementType.Air, RobotType = ERobotType.Uni };
            Assert.Equal(data.GetDefaultRobotName(), new Robot(data).Name);
        }

        // An enemy under a swap buff keeps the swap state of the turn.
        [Fact]
        public void EnemySwapBuffIsKeptForTheTurn()
        {
            Fight();
            // The reply to opCode 2 is changed before skipping; if the searched text ever stops
            // matching the data file exactly, Replace changes nothing and the swap is never sent.
            Server.Answer("RT_2", Data("RT_2").Replace("robot-r\\\",\\\"charge\\\":100,\\\"dmgRobot\\\":[0],\\\"buffs\\\":[",
                "robot-r\\\",\\\"charge\\\":100,\\\"dmgRobot\\\":[0],\\\"buffs\\\":[{\\\"id\\\":\\\"SK_Swap\\\",\\\"type\\\":\\\"swap\\\",\\\"value\\\":{\\\"targets\\\":[\\\"robot-a\\\",\\\"robot-b\\\"]},\\\"lasts\\\":1}"));
            Run.Do("click skipButton");
            Assert.True(BattleController.Instance.CurrentBattleData.IsSwap);
        }

        // Back in the app mid-fight, the turns and the end that follow without a synchro packet stop the wait for it:
        // a minute later the match is not ended once more.
        [Fact]
        public void ResumedFightIsNotEndedAgainWhenPacketsComeWithoutSynchro()
        {
            Fight();
            // The private pause handler is called with false, as when the app comes back to the
            // foreground.
            typeof(BattleController).GetMethod("OnApplicationPause", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(BattleController.Instance, new object[] { false });
            Assert.Contains("Please wait...", Run.Do("wait 1"));
            Run.Do("click attackButton");
            Assert.DoesNotContain("Please wait...", Run.Do("click Enemy2/Robot(Clone)"));
            Run.Do("click attackButton");
            Assert.Contains("Victory!", Run.Do("click Enemy2/Robot(Clone)"));
            // After more than a minute the victory screen and the caught robot are still those of
            // the first end.
            Assert.Contains("Victory!", Run.Do("wait 61"));
            Assert.Equal("Breeze", BattleController.Instance.BattleStatisticData.CaughtRobot.Name);
        }

        // The acting robot's element has no row in the vulnerability table: the opponents' bars show all the same.
        [Fact]
        public void VulnerabilityShowsWhenTheActingElementIsNotInTheTable()
        {
            // Every fire element in the start packet becomes nature.
            string screen = Fight(start => start.Replace("\\\"element\\\":\\\"fire\\\"", "\\\"element\\\":\\\"nature\\\""));
            Assert.Equal(EElementType.Nature, BattleController.Instance.CurrentRobot.Element);
            Assert.Contains("vulnerability rank", screen);
        }

        // The robot whose turn begins colours its own marker sprites with the acting colour, not the target ones.
        [Fact]
        public void ActingRobotColoursItsOwnMarkerSprites()
        {
            Fight();
            var marker = (SelectionMarker)Inspector.Get(BattleFieldManager.Instance.GetBattleRobot("robot-b"), "selection");
            SpriteRenderer target = new GameObject("target").AddComponent<SpriteRenderer>();
            SpriteRenderer own = new GameObject("own").AddComponent<SpriteRenderer>();
            ((List<SpriteRenderer>)Inspector.Get(marker, "selectionPics")).Add(target);
            ((List<SpriteRenderer>)Inspector.Get(marker, "selfSelectionPics")).Add(own);
            // Red differs from the white that a new SpriteRenderer has, so each list's colour can
            // be told apart.
            Inspector.Set(marker, "ActiveColor", Color.red);
            Run.Do("click skipButton");
            Assert.Equal(Color.red, own.color);
            Assert.Equal(Color.white, target.color);
        }
    }
}
