/*
 * Tests the debug panel and related debug tools. Debugger logs in a returning player whose profile
 * allows debugging and opens the panel through SRTrigger; other test classes reuse it. Sent picks
 * the latest DEBUG_PLAYER request, optionally filtered by the method inside its data. The tests
 * cover adding currency and items, empty list replies, cheat-mode movement on the map, the menu's
 * request for all robots, and the battle packet log.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparksHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Talnotor.Tests
{
    public class DebugTests
    {
        // A returning player whose profile allows debugging, with the debug panel open.
        internal static string Debugger()
        {
            // Replace is a plain text match, so the fixture must contain exactly
            // "debugAllowed":false, with no spaces. Otherwise nothing changes and the SRTrigger
            // assertion fails.
            string here = Here();
            string profile = File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "Data", "GET_PLAYERS_INFO.json"));
            Assert.Contains("[SRTrigger] Debug", PlayerTests.World("GET_PLAYERS_INFO", profile.Replace("\"debugAllowed\":false", "\"debugAllowed\":true")));
            return Run.Do("click SRTrigger");
        }

        /// <summary>
        /// Returns this source file's path so the Data folder can be found beside it.
        /// </summary>
        static string Here([CallerFilePath] string file = "")
        {
            return file;
        }

        static GSData Sent(string method)
        {
            // A null method matches any DEBUG_PLAYER request. Last throws when no request matches.
            return Server.Received.Last(r => r.Key == "DEBUG_PLAYER" && (method == null || r.Data.GetGSData("data").GetString("method") == method)).Data;
        }

        [Fact]
        public void DebugOptionsAddCurrencyAndItems()
        {
            // Without the profile flag the world shows no debug trigger.
            Assert.DoesNotContain("SRTrigger", Run.World());
            Assert.Contains("[AddCurrency]", Debugger());
            Run.Do("type CurrencyType Nova");
            Run.Do("type Amount 100");
            // The balance check is counted before the click so that exactly one new check can be
            // required after adding currency.
            int balances = Server.Received.Count(r => r.Key == "PLAYER_CHECK_BALANCE");
            Run.Do("click AddCurrency");
            Assert.Equal("earn_currency", Sent(null).GetString("action"));
            // The currency typed as text is sent as a numeric type, expected to be 1 for Nova.
            Assert.Equal(1, Sent(null).GetGSData("data").GetInt("type").Value);
            Assert.Equal(100, Sent(null).GetGSData("data").GetInt("amount").Value);
            Assert.Equal(balances + 1, Server.Received.Count(r => r.Key == "PLAYER_CHECK_BALANCE"));

            string items = Run.Do("click GetAvailableItems");
            Assert.Contains("AvailableItems: 0. Laser / 1. Shield / 2. fire_head", items);
            Assert.Contains("ItemId: \"Laser\"", items);
            // Index 7 lies past the three loaded items, and the choice is expected to settle on
            // the last one: index 2, fire_head.
            Assert.Contains("ItemIdIndex: \"2\"\n  ItemId: \"fire_head\"", Run.Do("type ItemIdIndex 7"));
            Run.Do("click AddItem");
            Assert.Equal("fire_head", Sent("add_wpn").GetGSData("data").GetString("id"));
            // Closing the panel returns to the world with the trigger shown again.
            Assert.Contains("[SRTrigger] Debug", Run.Do("click SRClose"));
        }

        [Fact]
        public void AnEmptyItemListLeavesNoItem()
        {
            Debugger();
            Run.Do("click GetAvailableItems");
            // The first click loads the default list. The empty result set afterwards must leave a
            // blank id and an empty list rather than the previous choice.
            Server.Answer("DEBUG_PLAYER", "{\"scriptData\":{\"response\":{\"data\":{\"result\":[]}}}}");
            string items = Run.Do("click GetAvailableItems");
            Assert.Contains("ItemId: \"\"", items);
            Assert.Contains("AvailableItems: \n", items);
        }

        [Fact]
        public void EmptyProductAndQuestListsLeaveNoProductOrQuest()
        {
            Debugger();
            Run.Do("click GetIAPs");
            Assert.Contains("ProductId: \"com.talnotor.nova1200\"", Run.Do("type ProductIdIndex 1"));
            Assert.Contains("QuestId: \"quest-portal\"", Run.Do("type QuestIndex 0"));

            // Both lists are answered empty and then reloaded; the earlier selections must be
            // cleared to blank ids.
            Server.Answer("MARKET_GET_IAPS", "{\"scriptData\":{\"response\":{\"data\":[]}}}");
            Server.Answer("QUEST_GET_ACTIVE_QUESTS", "{\"scriptData\":{\"response\":{\"data\":[]}}}");
            Run.Do("click GetIAPs");
            Run.Do("click GetActiveQuests");
            Assert.Contains("ProductId: \"\"", Run.Do("type ProductIdIndex 1"));
            Assert.Contains("QuestId: \"\"", Run.Do("type QuestIndex 0"));
        }

        [Fact]
        public void CheatModeMovesThePlayerOnTheCheatMap()
        {
            Debugger();
            // Before cheat mode is switched on, ShowCheatMap does not bring up the map button.
            Assert.DoesNotContain("[showMapButton]", Run.Do("click ShowCheatMap"));
            Run.Do("click IsCheatMode");
            Run.Do("click ShowCheatMap");
            Run.Do("click SRClose");
            Assert.Contains("Map lat\n  51.5013", Run.Do("click showMapButton"));
            Run.Do("type latInputField 51.51");
            Run.Do("type longInputField 31.3");
            Assert.Contains("Map lng\n  31.3", Run.Do("click showPosButton"));
            // After setting the position, two seconds pass before the GPS location and the
            // location update are checked. The latitude is compared as x to three decimals.
            Run.Do("click setPositionButton");
            Run.Do("wait 2");
            Assert.Equal(new Vector2(51.51f, 31.3f), GPSManager.Instance.CurrentLocation);
            GSData location = Server.Received.Last(r => r.Key == "PLAYER_UPDATE_LOCATION").Data.GetGSData("location");
            Assert.Equal(51.51, location.GetDouble("x").Value, 3);
        }

        [Fact]
        public void DebugMenuAsksForAllRobots()
        {
            Run.World();
            Assert.Contains("[MenuBtn] >>", Run.Do("click MenuBtn"));
            // The count taken before the click lets the test require exactly one new
            // GET_ALL_ROBOTS request.
            int asked = Server.Received.Count(r => r.Key == "GET_ALL_ROBOTS");
            Run.Do("click allRobotsButton");
            Assert.Equal(asked + 1, Server.Received.Count(r => r.Key == "GET_ALL_ROBOTS"));
        }

        [Fact]
        public void BattleLogShowsThePacketsOfTheFight()
        {
            Debugger();
            string here = Here();
            MatchFoundMessage match = null;
            // The listener is attached before the push so the match message is captured.
            // OpenRTSession needs that message.
            GameSparksManager.Instance.MatchFoundListener += m => match = m;
            string battle = Path.Combine(Path.GetDirectoryName(here), "Data", "battle");
            Server.Push(File.ReadAllText(Path.Combine(battle, "match_found.json")));
            Run.Do("wait 0.1");
            GameSparksManager.RTManager.OpenRTSession(match);
            SceneManager.LoadScene("BattleSceneNew");
            Run.Do("wait 0.5");
            // Battle logging is switched on before the start packet is pushed, so that packet is
            // logged.
            Run.Do("click IsBattleLog");
            Server.Push(File.ReadAllText(Path.Combine(battle, "start.json")));
            Assert.Contains("--- new Packet current robot id", Run.Do("wait 0.5"));
        }
    }
}
