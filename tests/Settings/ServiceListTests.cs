using System;
using System.Linq;
using System.Threading.Tasks;
using CloudServer;
using GalaSoft.MvvmLight.Ioc;
using PrireRa.IndustryToolDesktop.Managers;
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
            ReportUploadTests.SetSetting("_DefaultCultureName", "en-us");
            ReportUploadTests.SetSetting("_DefaultConfigServerNo", ""); // no service chosen yet (a login test chooses one)
            if (!SimpleIoc.Default.IsRegistered<FeatureConfigBase>())
            {
                SimpleIoc.Default.Register<FeatureConfigBase>(() => new NormalVersionFeatureConfig()); // as ViewModelLocator
            }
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
            for (int i = 0; i < 300 && (vm.IsGettingServiceList || vm.Configs.Count < 2); i++)
            {
                await Task.Delay(100);
            }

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
