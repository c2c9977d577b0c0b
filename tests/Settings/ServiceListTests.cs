using System;
using System.Linq;
using System.Threading.Tasks;
using CloudServer;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.Settings
{
    /// <summary>
    /// ServiceConfigDataSourceViewModel fetches the service nodes over HTTP from _ServiceConfigListURL (the cloud stand-in).
    /// </summary>
    public class ServiceListTests : IDisposable
    {
        private readonly Server _server = CloudLoginTests.StartServer();

        public ServiceListTests()
        {
            ReportUploadTests.SetSetting("_ServiceConfigListURL", _server.Root + "/servicelist");
            ReportUploadTests.SetSetting("_DefaultConfigServerNo", ""); // no service chosen yet (a login test chooses one)
            Payloads.CameraViewModelTests.RegisterAsViewModelLocator();
        }

        public void Dispose()
        {
            _server.Dispose();
            ReportUploadTests.SetSetting("_ServiceConfigListURL", "");
        }

        [Fact]
        public async Task RefreshFetchesTheServiceList()
        {
            var vm = new ServiceConfigDataSourceViewModel();
            vm.RefreshServiceListCommand.Execute(null);
            Assert.True(await CloudLoginTests.WaitAsync(() => !vm.IsGettingServiceList && vm.Configs.Count > 1));

            var node = vm.Configs.First();
            Assert.Equal("1", node.No);
            Assert.Equal("Cloud stand-in", node.Name);
            Assert.Equal(_server.Root, node.Authority.AuthorityUrl);
            Assert.Equal("/userheartbeat", node.Authority.UserHeartbeatUrlSuffix);
            Assert.Same(vm.LocalConfig, vm.Configs.Last());
            Assert.Same(vm.LocalConfig, vm.SelectedConfig);
        }
    }
}
