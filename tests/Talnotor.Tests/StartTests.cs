using Xunit;

namespace Talnotor.Tests
{
    public class StartTests
    {
        [Fact]
        public void Builds() { Assert.True(true); }
    }
}
