using PrireRa.VersionControl.Model;
using PrireRa.VersionControl.Model.Extentions;
using Xunit;

namespace DorreVia.Tests
{
    public class VersionTests
    {
        [Fact]
        public void NewerVersionNeedsUpdate()
        {
            var latest = new VersionInfo { Version = "1.2.10.0" };
            Assert.True(latest.NeedUpdate("1.2.9.5"));
            Assert.False(latest.NeedUpdate("1.2.10.0"));
        }
    }
}
