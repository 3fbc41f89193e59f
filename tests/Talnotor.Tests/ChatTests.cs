/*
 * Exercises chat, friends and squad features end to end by driving the running game with text
 * commands and checking both the screen and the requests it sent. Run.World and Run.Do return the
 * current screen as text, and Server.Received records each request by key. Server messages are
 * injected with Server.Push, either from JSON files under Data/chat or built inline by Message.
 * Canned replies are set with Server.Answer before the action that triggers the matching request.
 * Map and Chat walk from the world to the map and chat screens so every test starts from the same
 * place.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GameSparks.Core;
using GameSparksHost;
using UnityEngine.UI;
using Xunit;

namespace Talnotor.Tests
{
    public class ChatTests
    {
        /// <summary>
        /// CallerFilePath is filled with this source file's path at the call site, so Data/chat is
        /// found beside the test sources whatever the working directory. The half-second wait lets
        /// the game handle the pushed message before the screen text is returned.
        /// </summary>
        static string Push(string file, [CallerFilePath] string here = "")
        {
            Server.Push(File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "Data", "chat", file + ".json")));
            return Run.Do("wait 0.5");
        }

        /// <summary>
        /// The data argument is spliced in unquoted, so it must already be valid JSON, such as an
        /// object. The extCode is placed inside quotes unescaped, so it must not contain a quote.
        /// </summary>
        static string Message(string extCode, string data)
        {
            Server.Push("{\"@class\":\".ScriptMessage\",\"extCode\":\"" + extCode + "\",\"data\":" + data + "}");
            return Run.Do("wait 0.5");
        }

        /// <summary>
        /// last counts back from the newest match: with three CHAT_GET_LOG requests recorded, last
        /// = 1 reads index 2 and last = 2 reads index 1. Asking for more than were sent throws from
        /// the list indexer.
        /// </summary>
        static GSData Sent(string key, int last = 1)
        {
            var sent = Server.Received.Where(x => x.Key == key).ToList();
            return sent[sent.Count - last].Data;
        }

        static string Map()
        {
            Run.World();
            return Run.Do("click playButton");
        }

        /// <summary>
        /// With no panel the chat screen itself is returned; otherwise the named tab is clicked and
        /// its screen is returned instead.
        /// </summary>
        static string Chat(string panel = null)
        {
            Map();
            string chat = Run.Do("click chatButton");
            return panel == null ? chat : Run.Do("click " + panel);
        }

        [Fact]
        public void ChatScreenShowsTheGlobalLogAndSendsToIt()
        {
            Assert.Contains("Hello, pilots!", Chat());
            Run.Do("type chatField hello all");
            Assert.Contains("hello all", Run.Do("click sendBtn"));
            // The chat payload sits under "data" in the request, and the main log is marked with
            // type "global".
            Assert.Equal("global", Sent("CHAT_SEND_MESSAGE").GetGSData("data").GetString("type"));
        }

        [Fact]
        public void InvitedFriendJoiningTheSquadShowsPartyModeOnTheMap()
        {
            Map();
            Assert.Contains("Rival", Run.Do("open CreateSquadScreen"));
            Assert.Contains("Waiting for ally", Run.Do("click InviteBtn"));
            // The invite request carries exactly one player id, the friend picked on the squad
            // screen.
            Assert.Equal("player-2", Sent("COOP_CREATE_SQUAD").GetStringList("data").Single());
            // The pushed join replaces the waiting state with party mode on the map.
            string map = Push("squad_joined");
            Assert.Contains("[exitPartyButton] Leave squad", map);
            Assert.DoesNotContain("Waiting for ally", map);
        }

        [Fact]
        public void GlobalLogPollsOnlyNewMessagesAndReloadsForAnotherRadius()
        {
            Chat();
            // Sixteen seconds is long enough for the log to poll. The greeting must still appear
            // exactly once, so a poll must not add messages that are already shown.
            string polled = Run.Do("wait 16");
            Assert.Single(polled.Split('\n'), x => x.Trim() == "Hello, pilots!");
            // The poll is sent with a date, checked here against the fixed value that the test
            // data leads to.
            Assert.Equal(1699999500000L, Sent("CHAT_GET_LOG").GetGSData("data").GetLong("date"));

            // The dropdown is set directly rather than through Run.Do. Index 7 is expected to
            // request radius -1 and to change only the radius label to ∞, leaving every other line
            // of the screen the same.
            UnityHost.Engine.Find("viewRadius").GetComponent<Dropdown>().value = 7;
            string reloaded = Run.Do("wait 0.5");
            Assert.Equal(-1, Sent("CHAT_GET_LOG").GetGSData("data").GetInt("radius"));
            Assert.Equal(polled.Replace("viewRadius: 1", "viewRadius: ∞"), reloaded);
        }

        // Two messages a day apart across New Year.
        const string NewYearLog = "{\"scriptData\":{\"response\":{\"data\":["
            + "{\"id\":\"y1\",\"sender\":{\"id\":\"player-2\",\"displayName\":\"Rival\"},\"message\":\"Last of the year\",\"date\":1704024000000},"
            + "{\"id\":\"y2\",\"sender\":{\"id\":\"player-2\",\"displayName\":\"Rival\"},\"message\":\"Happy new year\",\"date\":1704110400000}],"
            + "\"serverTime\":1704120000000}}}";

        /// <summary>
        /// IndexOf returns -1 for missing text, so InRange from 0 also fails when the first date is
        /// absent. The date must come before the first message. The second check requires the
        /// new-year date to sit between the two messages; if that date is missing, -1 makes the
        /// first comparison false.
        /// </summary>
        static void AssertADateForEachDay(string chat)
        {
            Assert.InRange(chat.IndexOf("12/31/2023"), 0, chat.IndexOf("Last of the year"));
            Assert.True(chat.IndexOf("Last of the year") < chat.IndexOf("01/01/2024") && chat.IndexOf("01/01/2024") < chat.IndexOf("Happy new year"));
        }

        [Fact]
        public void GlobalLogAcrossNewYearShowsADateForEachDay()
        {
            Chat();
            // The reply is set before typing the radius, because the new radius triggers the
            // CHAT_GET_LOG request that consumes it.
            Server.Answer("CHAT_GET_LOG", NewYearLog);
            Run.Do("type viewRadius 500");
            AssertADateForEachDay(Run.Do("wait 0.5"));
        }

        [Fact]
        public void PrivateChatAcrossNewYearShowsADateForEachDay()
        {
            Chat("FriendListPanel");
            // The private chat loads its history with the same CHAT_GET_LOG request, so it takes
            // the same reply.
            Server.Answer("CHAT_GET_LOG", NewYearLog);
            Run.Do("click friend(Clone)/chatBtn");
            AssertADateForEachDay(Run.Do("wait 0.5"));
        }

        [Fact]
        public void GlobalLogShownAgainKeepsTheChosenRadius()
        {
            Chat();
            Run.Do("type viewRadius 500");
            // Switching to another tab and back must keep radius 500 on screen and request the log
            // again with that radius.
            Run.Do("click FriendListPanel");
            string shown = Run.Do("click GlobalChatPanel");
            Assert.Contains("viewRadius: 500", shown);
            Assert.Equal(500, Sent("CHAT_GET_LOG").GetGSData("data").GetInt("radius"));
        }

        [Fact]
        public void PrivateChatShowsOnlyItsInterlocutorsMessagesAndSendsToHim()
        {
            Chat("FriendListPanel");
            Assert.Contains("Ready for a duel?", Run.Do("click friend(Clone)/chatBtn"));
            Assert.Contains("Where are you?", Push("private_message"));
            // player-4 is not the open interlocutor, so the message is expected to stay hidden.
            Assert.DoesNotContain("Spam", Message("CHAT_PRIVATE_MESSAGE", "{\"id\":\"x\",\"sender\":{\"id\":\"player-4\"},\"message\":\"Spam\"}"));

            Run.Do("type chatField on my way");
            Assert.Contains("on my way", Run.Do("click sendBtn"));
            GSData sent = Sent("CHAT_SEND_MESSAGE").GetGSData("data");
            // A message sent from a private chat goes out as type "private" to the interlocutor's
            // id.
            Assert.Equal(new[] { "private", "player-2" }, new[] { sent.GetString("type"), sent.GetString("receiver") });
        }

        [Fact]
        public void FriendRequestsAndFriendsFollowTheServersList()
        {
            string friends = Chat("FriendListPanel");
            // The pending request from Scout, with its accept button, is listed before the
            // existing friend Rival.
            Assert.True(friends.IndexOf("Scout") < friends.IndexOf("[accBtn]") && friends.IndexOf("[accBtn]") < friends.IndexOf("Rival"));

            // This reply serves the list refresh that follows accepting, with both players now
            // friends and nothing pending.
            Server.Answer("FRIEND_GET_LIST", "{\"scriptData\":{\"response\":{\"data\":{\"friends\":[{\"id\":\"player-2\",\"displayName\":\"Rival\"},"
                + "{\"id\":\"player-3\",\"displayName\":\"Scout\"}],\"pending\":[]}}}}");
            string accepted = Run.Do("click accBtn");
            Assert.Equal("player-3", Sent("FRIEND_ACCEPT_FRIENDSHIP").GetString("userId"));
            Assert.DoesNotContain("[accBtn]", accepted);
            // Two "Remove" rows stand for the two friends in the refreshed list.
            Assert.Equal(2, accepted.Split('\n').Count(x => x.Contains("] Remove")));

            // A friend-request message triggers another list fetch. This reply holds only a
            // pending Newbie, so an accept button shows and no friend can be removed.
            Server.Answer("FRIEND_GET_LIST", "{\"scriptData\":{\"response\":{\"data\":{\"friends\":[],\"pending\":[{\"id\":\"player-5\",\"displayName\":\"Newbie\"}]}}}}");
            string requested = Message("FRIEND_REQUEST_MESSAGE", "{\"id\":\"player-5\",\"displayName\":\"Newbie\"}");
            Assert.Contains("[accBtn]", requested);
            Assert.DoesNotContain("remBtn] Remove", requested);

            // Rejecting sends a decline carrying the pending player's id.
            Run.Do("click rejBtn");
            Assert.Equal("player-5", Sent("FRIEND_DECLINE_FRIENDSHIP").GetString("userId"));
        }

        [Fact]
        public void FriendsAndRequestsAreDatedByTheServersClock()
        {
            Chat("FriendListPanel");
            var friend = UnityHost.Engine.Find("friend(Clone)").GetComponent<ChatMessageUI>();
            // A friend row's date must fall on the server's calendar day rather than the device's.
            Assert.Equal(GameSparksManager.ServerTime.Date, friend.Message.Date.Date);
            // GetEpochSeconds must equal whole seconds since 1970-01-01, truncated to int.
            Assert.Equal((int)(GameSparksManager.ServerTime - new System.DateTime(1970, 1, 1)).TotalSeconds,
                Talnotor.Extensions.DateTimeHelpers.GetEpochSeconds(GameSparksManager.ServerTime));
        }

        [Fact]
        public void SearchLeavesOutThePlayerAndLocksTheInviteOfFriends()
        {
            Chat("PlayerListPanel");
            // Searching for "s" matches the player's own name, Pilot, which must be left out of
            // the results.
            Run.Do("type chatField s");
            string found = Run.Do("click sendBtn");
            Assert.DoesNotContain("Pilot", found);
            // Rival, a friend, comes before the back button and Spark after it. Only one row may
            // offer an invite, so Rival's invite is locked.
            Assert.True(found.IndexOf("Rival") < found.IndexOf("[backBtn]") && found.IndexOf("[backBtn]") < found.IndexOf("Spark"));
            Assert.Single(found.Split('\n'), x => x.Contains("[invtBtn]"));

            Run.Do("click invtBtn");
            Assert.Equal("player-4", Sent("FRIEND_OFFER_FRIENDSHIP").GetString("userId"));
            // The blacklist request goes out after this sequence of clicks, for Rival's id.
            Run.Do("click button");
            Run.Do("click lockBtn");
            Run.Do("click firstBtn");
            Assert.Equal("player-2", Sent("FRIEND_ADD_BLACKLIST").GetString("userId"));
        }

        [Fact]
        public void MuteListUndoRefillsTheTabFromTheReply()
        {
            // Undo sends UNBAN_CHAT for Spark's id, and the tab is refilled from the reply, which
            // no longer lists Spark.
            Assert.Contains("Spark", Chat("BanBlackListPanel"));
            Assert.DoesNotContain("Spark", Run.Do("click undoBtn"));
            Assert.Equal("player-4", Sent("UNBAN_CHAT").GetString("userId"));
        }

        [Fact]
        public void SquadInvitationAcceptedJoinsTheSquadUntilItIsDismissed()
        {
            Map();
            Push("squad_invitation");
            Run.Do("click firstBtn");
            // Accepting sends the squad id as the plain data value of the request.
            Assert.Equal("squad-2", Sent("COOP_ACCEPT_INVITATION").GetString("data"));
            Assert.Contains("[exitPartyButton]", Push("squad_updated"));
            // A dismissal message with an empty body is enough to leave party mode.
            Assert.DoesNotContain("[exitPartyButton]", Message("COOP_DISMISSED_MESSAGE", "{}"));

            Push("squad_invitation");
            // Declining a second invitation closes the invite popup.
            Assert.DoesNotContain("Rival invites", Run.Do("click secondBtn"));
            Assert.Equal("squad-2", Sent("COOP_DECLINE_INVITATION").GetString("data"));
        }
    }
}
