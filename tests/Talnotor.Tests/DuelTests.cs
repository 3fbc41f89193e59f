/*
 * Drives the duel flows: online matchmaking in 1v1 and 2v2, fights with wild robots, sparring, and
 * duels with friends. Team opens the duel screen from the profile and puts the first robot into
 * slot our1. Sent reads the last request of a key and fails by name if none was sent. Real-time
 * packets are recorded as RT_<opCode>, with their numbered fields read by string keys. Push feeds
 * files from Data/duel. The tests check screen text, outgoing requests, the active scene and the
 * real-time session state.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GameSparks.Core;
using GameSparksHost;
using UnityEngine.SceneManagement;
using Xunit;

namespace Talnotor.Tests
{
    public class DuelTests
    {
        // The last request of that key (an event key, or "RT_<opCode>" for a real-time packet) that the game sent.
        static GSData Sent(string key)
        {
            // LastOrDefault followed by the assertion yields a failure that names the key, instead
            // of a null reference.
            Received r = Server.Received.LastOrDefault(x => x.Key == key);
            Assert.True(r != null, key + " was not sent");
            return r.Data;
        }

        static string Push(string file, [CallerFilePath] string here = "")
        {
            // Waits only a tenth of a second after the push, shorter than in the other test
            // classes.
            Server.Push(File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "Data", "duel", file + ".json")));
            return Run.Do("wait 0.1");
        }

        // The team of the first robot in the list, from the world through the profile's duel screen.
        static string Team(string duelButton)
        {
            Run.World();
            Run.Do("click profileButton");
            Run.Do("click duelButton");
            Run.Do("click " + duelButton);
            // Cell 0 picks the first robot in the list, and our1 puts it into the first team slot.
            Run.Do("click Cell 0");
            return Run.Do("click our1");
        }

        [Fact]
        public void OnlineDuelFindsMatchAndOpensPreparation()
        {
            // Once a robot is in the team, the Fight button is enabled.
            Assert.Contains("[FightButton] Fight\n", Team("battleOnlineBtn"));
            string matchmaking = Run.Do("click FightButton");
            Assert.Contains("Pilot", matchmaking);
            Assert.Contains("waiting...", matchmaking);
            // Mode 1 is sent for 1v1, and the robot list holds only r1, taken from Cell 0.
            Assert.Equal(1, Sent("CREATE_PVP_BATTLE").GetInt("mode"));
            Assert.Equal(new[] { "r1" }, Sent("CREATE_PVP_BATTLE").GetStringList("robots"));

            Assert.Contains("Rival", Push("match_found"));
            // Four seconds after a match is found, the preparation screen for 1 vs 1 is shown.
            string preparation = Run.Do("wait 4");
            Assert.Contains("1 vs 1", preparation);
            Assert.Contains("Please wait...", preparation);
        }

        [Fact]
        public void PvEPreparationSendsRobotAndReadyThenLoadsBattle()
        {
            Run.World();
            // This position is beside the wild robot from the map fixture. Three seconds lets the
            // fight offer appear.
            Run.Do("gps 51.5006 31.2836");
            Assert.Contains("Let's fight!!!", Run.Do("wait 3"));
            Run.Do("click firstBtn");
            Assert.Equal("robot-1", Sent("CREATE_PVE_BATTLE").GetString("objectId"));
            Push("match_found");
            Assert.Contains("Wild robot", Push("br_state_pve"));

            Run.Do("click Cell 0");
            Run.Do("click our1");
            // The team choice goes out as an RT_15 packet with the robot id in field 5 and 0 in
            // field 6.
            Assert.Equal("r1", Sent("RT_15").GetString("5"));
            Assert.Equal(0, Sent("RT_15").GetInt("6"));
            // Pressing Fight disables the button and sends RT_12 with field 3 set to 1.
            Assert.Contains("[FightButton] Fight (disabled)", Run.Do("click FightButton"));
            Assert.Equal(1, Sent("RT_12").GetInt("3"));

            // A ready packet from the server loads the battle scene.
            Push("match_ready");
            Assert.Equal("BattleSceneNew", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void MatchmakingShowsUpdatesCancelsAndClosesWhenNotFound()
        {
            Run.World();
            Run.Do("click profileButton");
            Run.Do("click duelButton");
            // The switch changes to the second mode, which later requests mode 2 and cancels with
            // match code PVP_2VS2.
            Assert.Contains("vs2Switch: 1", Run.Do("click vs2Switch"));
            Run.Do("click battleOnlineBtn");
            Run.Do("click Cell 0");
            Run.Do("click our1");
            string matchmaking = Run.Do("click FightButton");
            // Splitting on the text gives one more piece than there are occurrences, so three
            // "waiting..." placeholders are expected in this mode.
            Assert.Equal(3, matchmaking.Split("waiting...").Length - 1);
            Assert.Equal(2, Sent("CREATE_PVP_BATTLE").GetInt("mode"));
            Assert.Contains("Rival", Push("match_updated"));

            Assert.Contains("[FightButton] Fight\n", Run.Do("click backBtn"));
            // Leaving matchmaking sends a Matchmaking request with action "cancel".
            Assert.Equal("cancel", Sent("Matchmaking").GetString("action"));
            Assert.Equal("PVP_2VS2", Sent("Matchmaking").GetString("matchShortCode"));

            Run.Do("click FightButton");
            // When no match is found, matchmaking and the duel screen close and the world is
            // shown.
            string world = Push("match_not_found");
            Assert.DoesNotContain("waiting...", world);
            Assert.DoesNotContain("[duelButton]", world);
            Assert.DoesNotContain("[FightButton]", world);
        }

        [Fact]
        public void SparringFleeClosesSessionThenInvitationsAreAnswered()
        {
            Run.World();
            Run.Do("click trainingButton");
            Run.Do("click Cell 0");
            // Splitting leaves two more pieces than the test counts, so "Blaze" must appear three
            // times on the screen.
            Assert.Equal(2, Run.Do("click our1").Split("Blaze").Length - 2);
            Run.Do("click FightButton");
            Assert.Equal(new[] { "r1" }, Sent("CREATE_SPARRING_BATTLE").GetStringList("robots"));
            Push("match_found");
            Push("br_state_sparring");
            Assert.Contains("Leave the training battle?", Run.Do("click backButton"));
            Run.Do("click firstBtn");
            // Confirming the flee sends RT_3 with field 3 set to 1. Three seconds later the world
            // is back and the real-time session is no longer connecting.
            Assert.Equal(1, Sent("RT_3").GetInt("3"));
            Assert.Contains("[trainingButton]", Run.Do("wait 3"));
            Assert.False(GameSparksManager.RTManager.Connecting);

            Assert.Contains("Rival invites you to a duel", Push("invitation"));
            Run.Do("click secondBtn");
            // Declining answers the invitation with response false.
            Assert.False(Sent("PRECOMBAT_INVITE_ANSWER").GetGSData("data").GetBoolean("response"));
            Push("invitation");
            Run.Do("click firstBtn");
            Run.Do("click Cell 0");
            Run.Do("click our1");
            Assert.Contains("waiting...", Run.Do("click FightButton"));
            GSData answer = Sent("PRECOMBAT_INVITE_ANSWER").GetGSData("data");
            // Accepting answers only once the team is chosen and Fight is pressed, carrying
            // response true and the chosen robots.
            Assert.True(answer.GetBoolean("response"));
            Assert.Equal(new[] { "r1" }, answer.GetStringList("robots"));

            // After a team change the player picks again; Cell 1 gives r2, which is sent in a new
            // answer.
            Push("team_change");
            Run.Do("click Cell 1");
            Run.Do("click our1");
            Run.Do("click FightButton");
            Assert.Equal(new[] { "r2" }, Sent("PRECOMBAT_INVITE_ANSWER").GetGSData("data").GetStringList("robots"));
        }

        [Fact]
        public void FriendInvitationSendsBothTeams()
        {
            Team("battleWithFriendsBtn");
            // The invite button stays disabled until an opponent is chosen.
            Assert.Contains("[inviteButton] Invite (disabled)", Run.Do("click FightButton"));
            Assert.Contains("[x] invited1", Run.Do("click inviteEnemyBtn"));
            Assert.Contains("waiting...", Run.Do("click inviteButton"));
            GSData invite = Sent("PRECOMBAT_INVITE").GetGSData("data");
            Assert.Equal(1, invite.GetInt("mode"));
            // The players array must match this exact JSON: the player in team 0 with r1, and the
            // invited opponent in team 1 with no robots.
            Assert.Equal("[{\"id\":\"player-1\",\"teamId\":0,\"robots\":[\"r1\"]},{\"id\":\"player-2\",\"teamId\":1,\"robots\":[]}]",
                GSJson.To(invite.BaseData["players"]));
        }

        [Fact]
        public void WildRobotThatJoinsWithoutFightReloadsWorld()
        {
            Run.World();
            // A reply carrying caughtRobot makes the robot join without a fight; element 3 is
            // shown as Nature.
            Server.Answer("CREATE_PVE_BATTLE", "{\"scriptData\":{\"response\":{\"data\":{\"caughtRobot\":{\"element\":3}}}}}");
            Run.Do("gps 51.5006 31.2836");
            Run.Do("wait 3");
            Assert.Contains("The robot(Nature) has joined you!", Run.Do("click firstBtn"));
            Run.Do("click button");
            // Dismissing the join message reloads the world scene, and no fight screen follows.
            Assert.Equal("WorldScene", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("[FightButton]", Run.Do("wait 3"));
        }

        // A second matchmaking starts from empty plates: the opponent of the first is shown again once found.
        [Fact]
        public void MatchmakingAgainShowsTheFoundOpponentAgain()
        {
            Team("battleOnlineBtn");
            Run.Do("click FightButton");
            Assert.Contains("Rival", Push("match_updated"));
            Run.Do("click backBtn");
            // The second matchmaking must begin with no opponent on screen, even though the first
            // one showed Rival.
            string again = Run.Do("click FightButton");
            Assert.DoesNotContain("Rival", again);
            Assert.Contains("waiting...", again);
            string found = Push("match_found");
            Assert.Contains("Rival", found);
            Assert.DoesNotContain("waiting...", found);
        }

        // The server refuses the ready state: the wait ends and the player may press fight again.
        [Fact]
        public void RejectedReadyLetsThePlayerFightAgain()
        {
            Run.World();
            // RT_12 is answered with opCode 13 and field 3 set to 0.
            Server.Answer("RT_12", "{\"opCode\":13,\"data\":{\"3\":0}}");
            Run.Do("gps 51.5006 31.2836");
            Run.Do("wait 3");
            Run.Do("click firstBtn");
            Push("match_found");
            Push("br_state_pve");
            Run.Do("click Cell 0");
            Run.Do("click our1");
            string screen = Run.Do("click FightButton");
            Assert.Equal(1, Sent("RT_12").GetInt("3"));
            Assert.DoesNotContain("Please wait...", screen);
            Assert.Contains("[FightButton] Fight\n", screen);
        }

        // A player who has no robots entry yet is read as a player without robots.
        [Fact]
        public void BriefingPlayerWithoutRobotsEntryIsShown()
        {
            Run.World();
            Run.Do("gps 51.5006 31.2836");
            Run.Do("wait 3");
            Run.Do("click firstBtn");
            Push("match_found");
            // This fixture lacks the robots entry for a player. The briefing must still show the
            // enemy and end the wait.
            string screen = Push("br_state_pve_no_robots");
            Assert.Contains("[enemy1] Wild robot", screen);
            Assert.DoesNotContain("Please wait...", screen);
        }

        [Fact]
        public void PreparationEndsOnMatchEndOrLostConnection()
        {
            Team("battleOnlineBtn");
            Run.Do("click FightButton");
            Push("match_found");
            Run.Do("wait 4");
            Assert.Contains("Gust", Push("br_state_1v1"));
            // The match-end push shows its message, and the button closes preparation.
            Assert.Contains("You left the battle: no action for too long.", Push("match_end"));
            Assert.DoesNotContain("Gust", Run.Do("click button"));

            Run.Do("click backBtn");
            Run.Do("click FightButton");
            Push("match_found");
            Run.Do("wait 4");
            // With no server packets for 45 seconds, preparation ends with an error and the wait
            // is cleared.
            string lost = Run.Do("wait 45");
            Assert.Contains("Something went wrong. Please try again.", lost);
            Assert.DoesNotContain("Please wait...", lost);
        }
    }
}
