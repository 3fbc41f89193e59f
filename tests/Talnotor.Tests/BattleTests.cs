using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GameSparks.Api.Messages;
using GameSparksHost;
using Talnotor.DataTemplates.Battle;
using UnityEngine.SceneManagement;
using Xunit;

namespace Talnotor.Tests
{
    public class BattleTests
    {
        // The match starts as the combat preparation starts it: the real-time session of the match found, then the battle scene;
        // the server then sends the delay, the begin and my first turn.
        static string Fight()
        {
            Run.World();
            MatchFoundMessage match = null;
            GameSparksManager.Instance.MatchFoundListener += m => match = m;
            Push("match_found");
            GameSparksManager.RTManager.OpenRTSession(match);
            SceneManager.LoadScene("BattleSceneNew");
            Push("start");
            return Run.Do("screen");
        }

        static void Push(string file, [CallerFilePath] string here = "")
        {
            Server.Push(File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "Data", "battle", file + ".json")));
            Run.Do("wait 0.1");
        }

        static string[] Sent(int opCode)
        {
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
            Assert.Contains("{\"3\":\"{\\\"skillId\\\":\\\"SK_Might\\\",\\\"stealSkillIds\\\":null}\",\"5\":\"robot-a\",\"6\":\"[]\"}", Sent(1)[0]);

            Assert.Contains("Blaster", Run.Do("click attackButton"));
            screen = Run.Do("click Enemy2/Robot(Clone)");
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
            Assert.Contains("Blaze\n+25\n1", screen.Replace(" ", ""));
            Assert.Equal("Breeze", BattleController.Instance.BattleStatisticData.CaughtRobot.Name);

            screen = Run.Do("click okButton");
            Assert.DoesNotContain("Victory!", screen);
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
    }
}
