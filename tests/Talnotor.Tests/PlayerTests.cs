/*
 * Covers menu options and localization, the tutorial and AR instruction screens, choosing an
 * avatar and the player profile. World starts a returning player with one extra server answer and
 * given kept icons: it wraps Game.BeforeStart, starts as player-1, puts the old hook back in
 * finally, then waits for the world. LanguageUpdateHandlers reads the private static onUpdate
 * delegate of LocalizationManager through reflection. Tests check screen text and the last request
 * for a key, through Sent or Server.Received.
 */
using System;
using System.Linq;
using System.Reflection;
using GameSparks.Core;
using GameSparksHost;
using Talnotor.DataTemplates;
using Talnotor.Play;
using UnityEngine;
using Xunit;

namespace Talnotor.Tests
{
    public class PlayerTests
    {
        /// <summary>
        /// Level 1 with gameLevel 6: the avatar choice shows for this player, and the profile shows
        /// the last stage.
        /// </summary>
        const string NewPlayer = "{\"scriptData\":{\"response\":{\"data\":[{\"id\":\"player-1\",\"displayName\":\"Pilot\",\"level\":1,\"gameLevel\":6}]}}}";

        static string Sent(string key, string attribute)
        {
            // Throws when no request with that key was logged, failing the test.
            return Server.Received.Last(r => r.Key == key).Data.GetString(attribute);
        }

        // A returning player resumed into the world, with the server answering key from json and the icons kept from the last start.
        internal static string World(string key, string json, string keptIcons = "")
        {
            // The existing hook runs first, so the usual setup keeps working and only adds this
            // answer and the kept icons.
            var setup = Game.BeforeStart;
            Game.BeforeStart = () =>
            {
                setup();
                Server.Answer(key, json);
                PlayerPrefs.SetString(Constants.PPF_SERVER_PROFILE_ICONS, keptIcons);
            };
            try
            {
                Run.Begin("player-1");
            }
            finally
            {
                // Restored even when the start throws, so later starts do not inherit this answer.
                Game.BeforeStart = setup;
            }
            // Waiting eight steps lets the start finish, and the world screen text is returned.
            return Run.Do("wait 8");
        }

        [Fact]
        public void MenuOptionsSwitchPushAndLanguageAndShowCredits()
        {
            Run.World();
            // The answer must be registered before the push, since the push makes the manager
            // fetch strings and pick up the Russian play label.
            Server.Answer("LOCALIZATION_CHECK", "{\"scriptData\":{\"response\":{\"data\":{\"version\":2,\"strings\":{\"screen.mainmenu.button.play\":{\"en\":\"Play\",\"ru\":\"Играть\"}}}}}}");
            Server.Push("{\"@class\":\".ScriptMessage\",\"extCode\":\"LOCALIZATION_UPDATED_MESSAGE\"}");
            Run.Do("click mainMenuButton");
            Run.Do("click optionsButton");
            Run.Do("click notification");
            Run.Do("click ru");
            // Switching the notification toggle sends PUSH_TOGGLE with value "true".
            Assert.Equal("true", Sent("PUSH_TOGGLE", "value"));
            Assert.Equal("ru", LocalizationManager.Instance.SelectedLanguage);
            Assert.Contains("[playButton] Играть", Run.Do("click backButton"));
            // The options screen reopens with the toggle still on.
            Assert.Contains("notification: 1", Run.Do("click optionsButton"));
            Assert.Contains("Talnotor / Credits", Run.Do("click creditsButton"));
        }

        // What the localization manager calls when the language changes.
        public static Delegate[] LanguageUpdateHandlers()
        {
            // GetValue returns null when no handler is attached, and GetInvocationList then throws
            // a NullReferenceException.
            return ((Delegate)typeof(LocalizationManager).GetField("onUpdate", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).GetInvocationList();
        }

        [Fact]
        public void LabelsOfADestroyedScreenLeaveTheLanguageUpdates()
        {
            DebugTests.Debugger();
            Run.Do("click optionsButton");
            Run.Do("type ScreenType MainMenuScreen");
            Run.Do("click Destroy");
            Assert.DoesNotContain("[playButton]", Run.Do("click RemoveScreen"));
            // Unity's == makes a destroyed object equal null, so this finds handlers whose screen
            // or label was destroyed but stayed subscribed.
            Assert.DoesNotContain(LanguageUpdateHandlers(), d => d.Target is UnityEngine.Object o && o == null);
        }

        [Fact]
        public void TutorialAndARInstructionsOpenAndTheChoiceIsKept()
        {
            Run.World();
            Assert.Contains("Tutorial", Run.Do("open TutorialScreen"));
            Run.Do("open ARInstructionsScreen");
            Assert.Contains("[x] showAgainToggle", Run.Do("click showAgainToggle"));
            // The showAgainToggle choice is stored in PlayerPrefs as 1.
            Assert.Equal(1, PlayerPrefs.GetInt("isDontShowARInstructions"));
        }

        [Fact]
        public void NewPlayerChoosesAServerAvatar()
        {
            string avatars = World("GET_PLAYERS_INFO", NewPlayer);
            // Three server avatars are offered, and there is no back button, so a new player must
            // choose.
            Assert.Equal(3, avatars.Split('\n').Count(l => l.Contains("] Avatar")));
            Assert.DoesNotContain("[backButton]", avatars);
            Assert.Contains("Your avatar has been changed.", Run.Do("click okButton"));
            // The chosen avatar is nested under data.avatar in the credentials change, with type
            // "server" and id "1".
            GSData avatar = Server.Received.Last(r => r.Key == "PLAYER_CHANGE_CREDS").Data.GetGSData("data").GetGSData("avatar");
            Assert.Equal("server", avatar.GetString("type"));
            Assert.Equal("1", avatar.GetString("id"));
        }

        [Fact]
        public void AvatarIconsKeptFromTheLastStartAndErrors()
        {
            const string failed = "{\"error\":{\"code\":\"FAIL\"}}";
            // Fetching icons fails, so the two kept icons "7,8" are the avatars offered.
            World("PLAYER_GET_ICONS", failed, "7,8");
            Assert.Equal(2, Run.Do("open ChooseAvatarScreen").Split('\n').Count(l => l.Contains("] Avatar")));
            // A "undefined" answer to the credentials change shows the generic error message.
            Server.Answer("PLAYER_CHANGE_CREDS", "{\"scriptData\":{\"response\":{\"data\":\"undefined\"}}}");
            Assert.Contains("Something went wrong. Please try again.", Run.Do("click okButton"));

            // With no kept icons and a failed fetch, a back button is offered, and okButton with
            // nothing chosen asks for an avatar.
            World("PLAYER_GET_ICONS", failed);
            Assert.Contains("[backButton] Back", Run.Do("open ChooseAvatarScreen"));
            Assert.Contains("Please choose an avatar.", Run.Do("click okButton"));
        }

        [Fact]
        public void ProfileShowsStageAchievementsAndStatistics()
        {
            Run.World();
            Run.Do("click mainMenuButton");
            string profile = Run.Do("click profileButton");
            Assert.Contains("Level 3", profile);
            Assert.Contains("Stage 1: Newcomer", profile);
            Assert.Contains("Won\n  2\nLost\n  1", profile);
            string achievements = Run.Do("click achievementsButton");
            Assert.Contains("First win\n  Done: win a battle.", achievements);
            Assert.Contains("Ten wins\n  Win 10 battles.", achievements);

            string popup = Run.Do("open PlayerStatisticsPopup");
            Assert.Contains("Status\n  Avaliable\nLevel\n  3\nRobots\n  1\nStage\n  1\nWon\n  2\nLost\n  1", popup);
            Assert.Contains("Friend", Run.Do("open FriendProfileScreen"));
        }

        [Fact]
        public void ProfileOfTheLastStage()
        {
            World("GET_PLAYERS_INFO", NewPlayer);
            // gameLevel 6 from NewPlayer maps to Stage 6 on the profile.
            Assert.Contains("Stage 6: Legend", Run.Do("open ProfileScreen"));
        }
    }
}
