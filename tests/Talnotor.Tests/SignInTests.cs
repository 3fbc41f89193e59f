using System.Linq;
using GameSparksHost;
using Talnotor.Play;
using UnityEngine;
using UnityHost;
using Xunit;

namespace Talnotor.Tests
{
    public class SignInTests
    {
        const string Secret1Md5 = "e52d98c459819a11775936d8dfbb7929";

        static string Login(string user, string pwd)
        {
            Run.Begin();
            Run.Do("wait 5");
            Run.Do("type usrField/inputField " + user);
            Run.Do("type pwdField/inputField " + pwd);
            return Run.Do("click loginButton");
        }

        static Received Sent(string key)
        {
            return Server.Received.Last(r => r.Key == key);
        }

        [Fact]
        public void StoredSessionResumesIntoTheWorldWithTheMainMenu()
        {
            string world = Run.World();
            Assert.Contains("VERSION_CHECK", Server.Received.Select(r => r.Key));
            Assert.Contains("[playButton] Play", world);
            Assert.Contains("[accountButton] Account", world);
            Assert.DoesNotContain("loginButton", world);
        }

        [Fact]
        public void UnsupportedVersionShowsTheServersMessageAndQuits()
        {
            System.Action setup = Game.BeforeStart;
            Game.BeforeStart = () =>
            {
                setup();
                Server.Answer("VERSION_CHECK", "{\"scriptData\":{\"response\":{\"data\":{\"supported\":false,\"error\":{\"title\":{\"text\":\"Update\"},\"message\":{\"text\":\"Get the new version\"}}}}}}");
            };
            string popup = Run.Begin("player-1");
            Game.BeforeStart = setup;
            Assert.Contains("Get the new version", popup);
            Assert.False(Engine.QuitRequested);
            Run.Do("click button");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void EmailLoginOpensTheWorldAndStoresTheLogin()
        {
            Login("player@example.com", "secret1");
            string world = Run.Do("wait 3");
            Assert.Equal(Secret1Md5, Sent("Authentication").Data.GetString("password"));
            Assert.Equal(Secret1Md5, PlayerPrefs.GetString("StoredPwd"));
            Assert.Contains("[playButton] Play", world);
        }

        [Theory]
        [InlineData("player", "secret1", "server.errorcodes.notanmail")]
        [InlineData("player@example.com", "", "server.errorcodes.empty_pwd")]
        [InlineData("player@example.com", "not valid", "client.errorcodes.notapwd")]
        [InlineData("player@example.com", "wrong1", "screen.login.nouserwithcreds.popup.message")]
        public void EmailLoginMistakesShowTheirPopup(string user, string pwd, string message)
        {
            string popup = Login(user, pwd);
            Assert.Contains(message, popup);
            Assert.Contains("[button]", popup);
        }

        [Fact]
        public void ServerErrorWithoutDetailsShowsTheServerErrorPopup()
        {
            Run.Begin();
            Server.Answer("Authentication", "{\"error\":{\"error\":\"timeout\"}}");
            Run.Do("wait 5");
            Run.Do("type usrField/inputField player@example.com");
            Run.Do("type pwdField/inputField secret1");
            Assert.Contains("screen.login.servererror.popup.message", Run.Do("click loginButton"));
            Assert.Contains("[loginButton] Log in", Run.Do("click button"));
        }

        [Fact]
        public void GuestChoosesAFastNameAndEntersTheWorld()
        {
            Run.Begin();
            Run.Do("wait 5");
            Assert.Contains("[fastLoginButton] OK", Run.Do("click anonymousRegisterButton"));
            Run.Do("type usernameFastLoginField/inputField Rookie");
            Run.Do("click fastLoginButton");
            string world = Run.Do("wait 3");
            Assert.Equal("Rookie", Sent("PLAYER_CHANGE_CREDS").Data.GetGSData("data").GetString("displayName"));
            Assert.Equal("Rookie", Sent("DeviceAuthentication").Data.GetString("displayName"));
            Assert.Contains("[registerButton] Register", world);
            Assert.Contains("[logoutButton] Log out", world);
        }

        [Theory]
        [InlineData("", "client.errorcodes.emptyname")]
        [InlineData("R", "client.errorcodes.nameTooShort")]
        [InlineData("1abc", "client.errorcodes.notadisplayname")]
        [InlineData("Taken", "client.errorcodes.nameInUse")]
        public void FastNameMistakesShowTheirPopup(string name, string message)
        {
            Run.Begin();
            Run.Do("wait 5");
            Run.Do("click anonymousRegisterButton");
            Run.Do("type usernameFastLoginField/inputField " + name);
            Run.Do("click fastLoginButton");
            Assert.Contains(message, Run.Do("wait 1"));
            Assert.DoesNotContain("PLAYER_CHANGE_CREDS", Server.Received.Select(r => r.Key));
        }

        [Fact]
        public void FacebookLoginIsRefusedAndTheLoginScreenStays()
        {
            Run.Begin();
            Run.Do("wait 5");
            string screen = Run.Do("click fbButton");
            Assert.Contains("[loginButton] Log in", screen);
            Assert.DoesNotContain("Please wait...", screen);
            Assert.DoesNotContain("FacebookConnect", Server.Received.Select(r => r.Kind));
        }
    }
}
