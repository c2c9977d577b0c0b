using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CloudServer;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.Settings
{
    /// <summary>
    /// The settings page's software update: its check through AboutSoftwareViewModel, and UpgradeManager (as that view
    /// model drives it) asking the version service (VersionCheckerHelper, VersionInfo.NeedUpdate), then downloading the
    /// installer, cut and resumed, from the cloud stand-in.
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

        [Fact]
        public void CheckButtonFindsTheNewerVersion()
        {
            // the program's version is its entry assembly's: the check runs in a domain whose entry assembly is the
            // desktop's exe (handed to ExecuteAssembly; its Main stops before it starts, the WPF stand-ins having no
            // Application.Run)
            _server.Versions["DorreVia"] = "1.2.10.0";
            ReportUploadTests.SetSetting("upgradeSoftwareName", "DorreVia");
            ReportUploadTests.SetSetting("versionCheckingService", _server.Root);
            try
            {
                var domain = AppDomain.CreateDomain(nameof(CheckButtonFindsTheNewerVersion), null, AppDomain.CurrentDomain.SetupInformation);
                Assert.Throws<MissingMethodException>(() => domain.ExecuteAssembly(typeof(PrireRa.IndustryToolDesktop.App).Assembly.Location));
                domain.DoCallBack(() =>
                {
                    var vm = new AboutSoftwareViewModel();
                    vm.CheckIfNewVersionCommand.Execute(null);
                    CloudLoginTests.WaitAsync(() => vm.IsNewVersion && !vm.IsChecking).Wait();
                    AppDomain.CurrentDomain.SetData("result", $"{vm.CurrVersion} {vm.NewVersion}");
                });
                Assert.Equal("0.0.0.0 1.2.10.0", domain.GetData("result"));
            }
            finally
            {
                ReportUploadTests.SetSetting("upgradeSoftwareName", "");
                ReportUploadTests.SetSetting("versionCheckingService", "");
            }
        }
    }
}
