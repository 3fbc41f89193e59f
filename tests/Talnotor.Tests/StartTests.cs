/*
 * Disables parallel test runs for the assembly, since every test resets and drives the same static
 * game state through Run; this test checks that a start without a stored session shows waiting,
 * then login.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talnotor.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutSessionShowsWaitingThenLogin()
        {
            string waiting = Run.Begin();
            Assert.Contains("Please wait...", waiting);
            Assert.DoesNotContain("loginButton", waiting);

            string login = Run.Do("wait 5");
            Assert.Contains("[loginButton] Log in", login);
            Assert.Contains("usrField/inputField", login);
            Assert.DoesNotContain("Please wait...", login);
        }
    }
}
