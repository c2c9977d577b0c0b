using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CloudServer;
using PrireRa.IndustryToolDesktop.Managers;
using Xunit;

namespace DorreVia.Tests.Settings
{
    /// <summary>
    /// UpgradeManager (as AboutSoftwareViewModel drives it): ask the version service (VersionCheckerHelper,
    /// VersionInfo.NeedUpdate), then download the installer, cut and resumed, from the cloud stand-in.
    /// </summary>
    public class SoftwareUpdateTests : IDisposable
    {
        private readonly Server _server = CloudLoginTests.StartServer();
        private readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            _server.Dispose();
            File.Delete(_file);
        }

        [Fact]
        public async Task NewerVersionIsFoundAndItsCutDownloadResumed()
        {
            _server.Versions["DorreVia"] = "1.2.10.0";
            var package = Enumerable.Range(0, 300000).Select(i => (byte) (i * 7)).ToArray();
            _server.Packages["DorreVia"] = package;
            File.Delete(_file);
            var manager = new UpgradeManager("DorreVia", _server.Root);

            // versions compare part by part as numbers, not as text; the same or a later one is no update
            Assert.False((await manager.CheckIfNewVersionExisted("1.2.10.0")).Item1);
            Assert.False((await manager.CheckIfNewVersionExisted("1.10.0.0")).Item1);
            var (isNew, info) = await manager.CheckIfNewVersionExisted("1.2.9.5");
            Assert.True(isNew);
            Assert.Equal("1.2.10.0", info.Version);

            var cts = new CancellationTokenSource();
            Assert.False(await manager.Download(info.Url, _file, p => { if (p >= 30) cts.Cancel(); }, cts));
            var cut = new FileInfo(_file).Length;
            Assert.InRange(cut, 1, package.Length - 1);

            int first = -1;
            Assert.True(await manager.Download(info.Url, _file, p => { if (first < 0) first = p; }, new CancellationTokenSource()));
            Assert.True(first >= 30, "resumed from the cut");
            Assert.Equal(package, File.ReadAllBytes(_file));
        }
    }
}
