using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CloudServer;
using PrireRa.Copter.ClientSdk;
using PrireRa.Copter.ClientSdk.Model;
using Xunit;

namespace DorreVia.Tests.Libs
{
    public class CloudTests : IDisposable
    {
        private const string Scopes = "user_management copter_gateway copter_status";
        private readonly Server _server = Settings.CloudLoginTests.StartServer();

        public CloudTests()
        {
            InitializaConfiguration.CopterGatewayUrl = _server.Root + "/gateway";
            InitializaConfiguration.StatusUrl = _server.Root + "/status";
            InitializaConfiguration.UserManagementUrl = _server.Root + "/user";
        }

        public void Dispose() => _server.Dispose();

        [Fact]
        public async Task StatusPollingReportsCopters()
        {
            var login = await InitializaConfiguration.GetAccessTokenAsync(_server.Root, "xgcs", "secret", "pilot", "pilot123", Scopes);
            Assert.False(login.IsError, login.Error);
            InitializaConfiguration.AccessToken = "expired";   // the first polls are refused, then the token is renewed
            var received = new TaskCompletionSource<IEnumerable<PrireRa.Copter.ClientSdk.Model.Copter>>();
            var client = new CopterStatusClient();
            client.MessageReceived += (s, copters) => received.TrySetResult(copters);

            client.GetStatus(600, new List<string> { "copter-001" }, "tests");
            await Task.Delay(2000);
            InitializaConfiguration.AccessToken = login.AccessToken;
            var done = await Task.WhenAny(received.Task, Task.Delay(30000));
            client.StopStatus();

            Assert.Same(received.Task, done);
            var copter = Assert.Single(await received.Task);
            Assert.Equal("copter-001", copter.CopterUuid);
            Assert.Equal(39.9042, copter.Position.Latitude);
            Assert.Equal(OperationLevel.Idle, copter.ControlInformation.OperationLevel);
        }
    }
}
