using Xunit;
using Xunit.Abstractions;

namespace Talnotor.Tests
{
    public class MapTests
    {
        readonly ITestOutputHelper output;

        public MapTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        [Fact]
        public void ReturningPlayerLandsInTheWorld()
        {
            string world = Run.World();
            output.WriteLine(world);
            Assert.Contains("[questsButton] Quests", world);
            foreach (var r in UnityHost.Engine.Roots) foreach (var tx in r.GetComponentsInChildren<UnityEngine.UI.Text>()) if (tx.text == "Robot part" || tx.text == "Nomad market") for (var t = tx.transform; t != null; t = t.parent) output.WriteLine("  " + t.name + " " + t.gameObject.activeInHierarchy);
        }
    }
}
