using Talnotor.Play;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talnotor.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutSessionShowsWaitingThenLogin()
        {
            Engine.PrefsFile = null;
            Game.Begin();

            string waiting = Game.Execute("screen");
            Assert.Contains("Please wait...", waiting);
            Assert.DoesNotContain("loginButton", waiting);

            string login = Game.Execute("wait 5");
            Assert.Contains("[loginButton] Log in", login);
            Assert.Contains("usrField/inputField", login);
            Assert.DoesNotContain("Please wait...", login);
        }
    }
}
