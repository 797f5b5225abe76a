using Xunit;

namespace Daltetec.Framework.Client.Core.Infrastructure.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Runs() { Assert.True(true); }
    }
}
