using System;
using System.Linq;
using System.Threading.Tasks;
using CloudServer;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;

// The SDK keeps its token and URLs in statics (InitializaConfiguration) that several test classes set: run tests one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorreVia.Tests.Settings
{
    /// <summary>
    /// Cloud login through the program's LoginManager (token, user heartbeat, logout) and control of a cloud copter
    /// through PRIRERADispatcherServerHelper, against the cloud stand-in.
    /// </summary>
    public class CloudLoginTests : IDisposable
    {
        private readonly Server _server;
        private readonly LoginManager _manager = new LoginManager();

        public CloudLoginTests()
        {
            _server = StartServer();
            _manager.SetUrl(Node(_server));
        }

        internal static Server StartServer()
        {
            return new Server(Payloads.Ports.FreeTcp()).Start();
        }

        // the node as the stand-in's /servicelist gives it
        internal static ServiceNode Node(Server server) => new ServiceNode
        {
            Authority = new Authority
            {
                AuthorityUrl = server.Root, AuthorityScope = "user_management copter_gateway copter_status user_heartbeat",
                LogoutURLSuffix = "/logout", UserHeartbeatUrlSuffix = "/userheartbeat", CopterStatusUrlSuffix = "/status",
                CopterGatewayUrlUrlSuffix = "/gateway", UserManagementUrlSuffix = "/user",
            },
            ExtranetServer = server.ExtranetServer,
        };

        public void Dispose()
        {
            _manager.Logout();
            _server.Dispose();
        }

        internal static async Task<bool> WaitAsync(Func<bool> done, int seconds = 30)
        {
            for (int i = 0; i < seconds * 10 && !done(); i++)
            {
                await Task.Delay(100);
            }
            return done();
        }

        private bool Online(int beats)
        {
            return _server.OnlineUsers.TryGetValue("pilot", out var n) && n >= beats;
        }

        [Fact]
        public async Task WrongPasswordIsInvalidGrant()
        {
            Assert.Equal(LoginErrorResultType.InvalidGrand, await _manager.LoginAsync("pilot", "wrong"));
            Assert.Null(_manager.AccessToken);
            Assert.False(Online(1));
        }

        [Fact]
        public async Task LostServerRaisesUserDisconnected()
        {
            var disconnected = new TaskCompletionSource<bool>();
            _manager.UserDisconnected += (s, e) => disconnected.TrySetResult(true);
            Assert.Equal(LoginErrorResultType.NoError, await _manager.LoginAsync("pilot", "pilot123"));

            _server.Dispose();
            Assert.Same(disconnected.Task, await Task.WhenAny(disconnected.Task, Task.Delay(30000)));
            Assert.Null(_manager.AccessToken);
        }

        [Fact]
        public async Task ApplyForAndGiveUpControl()
        {
            Assert.Equal(LoginErrorResultType.NoError, await _manager.LoginAsync("pilot", "pilot123"));
            var copter = new CopterModel(UiContext.Shared) { CopterId = "copter-001" };

            Assert.True(await PRIRERADispatcherServerHelper.ApplyControlAsync(copter, 2));
            Assert.Equal("pilot", _server.Copters["copter-001"].User);
            Assert.Equal(2, _server.Copters["copter-001"].Level);

            Assert.True(await PRIRERADispatcherServerHelper.GiveUpControlAsync(copter));
            Assert.Null(_server.Copters["copter-001"].User);
            // a copter the server doesn't know is refused, and one held at a higher level
            Assert.False(await PRIRERADispatcherServerHelper.ApplyControlAsync(new CopterModel(UiContext.Shared) { CopterId = "copter-404" }, 2));
            _server.Copters["copter-001"].User = "observer";
            _server.Copters["copter-001"].Level = 1;
            Assert.False(await PRIRERADispatcherServerHelper.ApplyControlAsync(copter, 2));
            Assert.False(await PRIRERADispatcherServerHelper.GiveUpControlAsync(copter));
            Assert.Equal("observer", _server.Copters["copter-001"].User);
        }

        [Fact]
        public async Task LoginViewModelLogsInToTheChosenServiceAndOut()
        {
            // as the login view: the service picked from the fetched list, then user name and password submitted
            ReportUploadTests.SetSetting("_ServiceConfigListURL", _server.Root + "/servicelist");
            ConfigHelper.SaveKeyValue("username", "");
            ConfigHelper.SaveKeyValue("DataUrl", "");
            Payloads.CameraViewModelTests.RegisterAsViewModelLocator();
            if (!SimpleIoc.Default.IsRegistered<LoginManager>())
                SimpleIoc.Default.Register<LoginManager>();
            var services = SimpleIoc.Default.GetInstance<ServiceConfigDataSourceViewModel>();
            services.RefreshServiceListCommand.Execute(null);
            Assert.True(await WaitAsync(() => !services.IsGettingServiceList && services.Configs.Count > 1));
            services.SelectedConfig = services.Configs.First();
            bool? logined = null;
            Messenger.Default.Register<LoginStateChangedMvvmMsg>(this, m => logined = m.IsLogined);

            var vm = new LoginViewModel { Username = "pilot", Password = "pilot123" };
            var view = Activator.CreateInstance(Type.GetType("System.Windows.UIElement, PresentationCore, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", true));
            vm.SubmitCommand.Execute(view);
            Assert.True(await WaitAsync(() => logined == true && !vm.IsRequesting));
            Assert.Equal("pilot", vm.LoginManager.Username);
            Assert.True(await WaitAsync(() => Online(2)));   // the user heartbeat goes on
            Assert.Equal("pilot", System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["username"].Value);

            vm.LogoutCommand.Execute(null);
            Assert.False(logined);
            Assert.Null(vm.LoginManager.AccessToken);
            Assert.True(await WaitAsync(() => !Online(1)));
            Messenger.Default.Unregister(this);
            services.SelectedConfig = services.LocalConfig; // the shared list back on the local node, which other tests read
            ReportUploadTests.SetSetting("_ServiceConfigListURL", "");
            ReportUploadTests.SetSetting("_DefaultConfigServerNo", ""); // the chosen service, which the service list would start on
        }
    }
}
