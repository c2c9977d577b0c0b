using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CloudServer;
using PrireRa.Copter.ClientSdk;
using PrireRa.Copter.ClientSdk.DTO.Request;
using PrireRa.Copter.ClientSdk.Model;
using PrireRa.Http.Common;
using PrireRa.Http.Common.Requests;
using PrireRa.VersionControl.Client;
using Xunit;

namespace DorreVia.Tests.Libs
{
    // The SDK's URLs are static (InitializaConfiguration): these tests share one class so they run one after another.
    public class CloudTests : IDisposable
    {
        private const string Scopes = "user_management copter_gateway copter_status";
        private readonly Server _server;

        public CloudTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new Server(port).Start();
            InitializaConfiguration.CopterGatewayUrl = _server.Root + "/gateway";
            InitializaConfiguration.StatusUrl = _server.Root + "/status";
            InitializaConfiguration.UserManagementUrl = _server.Root + "/user";
        }

        public void Dispose() => _server.Dispose();

        private async Task LoginAsync(string user, string password)
        {
            var login = await InitializaConfiguration.GetAccessTokenAsync(_server.Root, "xgcs", "secret", user, password, Scopes);
            Assert.False(login.IsError, login.Error);
            InitializaConfiguration.AccessToken = login.AccessToken;
        }

        [Fact]
        public async Task LoginGivesTokenForKnownUserOnly()
        {
            var ok = await InitializaConfiguration.GetAccessTokenAsync(_server.Root, "xgcs", "secret", "pilot", "pilot123", Scopes);
            Assert.False(ok.IsError);
            Assert.False(string.IsNullOrEmpty(ok.AccessToken));

            var wrong = await InitializaConfiguration.GetAccessTokenAsync(_server.Root, "xgcs", "secret", "pilot", "nope", Scopes);
            Assert.True(wrong.IsError);
            Assert.Null(wrong.AccessToken);
            Assert.Equal("invalid_grant", wrong.Error);
        }

        [Fact]
        public async Task StatusPollingReportsCopters()
        {
            await LoginAsync("pilot", "pilot123");
            var received = new TaskCompletionSource<IEnumerable<PrireRa.Copter.ClientSdk.Model.Copter>>();
            var client = new CopterStatusClient();
            client.MessageReceived += (s, copters) => received.TrySetResult(copters);

            client.GetStatus(600, new List<string> { "copter-001" }, "tests");
            var done = await Task.WhenAny(received.Task, Task.Delay(10000));
            client.StopStatus();

            Assert.Same(received.Task, done);
            var copter = Assert.Single(await received.Task);
            Assert.Equal("copter-001", copter.CopterUuid);
            Assert.Equal(39.9042, copter.Position.Latitude);
            Assert.Equal(OperationLevel.Idle, copter.ControlInformation.OperationLevel);
        }

        [Fact]
        public async Task ControlIsAppliedClaimedRefusedToOthersAndGivenUp()
        {
            var control = new CopterControlClient();
            var users = new UserManagementClient();
            await LoginAsync("pilot", "pilot123");

            var applied = await control.ApplyControlAsync(new PrireRaRequest<ApplyControlRequestData>
            {
                Data = new ApplyControlRequestData { OperationLevel = (int) OperationLevel.Supervisor, CopterUuids = new[] { "copter-001", "copter-404" } }
            });
            Assert.True(applied.IsSucceeded);
            var results = applied.Data.Result.ToDictionary(r => r.CopterUuid, r => r.OperationResult);
            Assert.Equal((ErrorCode.NoError, ApplyControlResult.Accepted), results["copter-001"]);
            Assert.Equal((ErrorCode.CopterNotFound, ApplyControlResult.Refused), results["copter-404"]);

            var claim = Assert.Single((await users.GetCopterControlsAsync(new PrireRaRequest<EmptyData>())).Data);
            Assert.Equal("copter-001", claim.Properties["uuid_of_device"]);
            Assert.Equal(((int) OperationLevel.Supervisor).ToString(), claim.Properties["control_level"]);

            await LoginAsync("observer", "observer123");
            var other = await control.ApplyControlAsync(new PrireRaRequest<ApplyControlRequestData>
            {
                Data = new ApplyControlRequestData { OperationLevel = (int) OperationLevel.Supervisor, CopterUuids = new[] { "copter-001" } }
            });
            Assert.Equal((ErrorCode.CurrentUserOperationHigherOrEqual, ApplyControlResult.Refused), other.Data.Result.Single().OperationResult);

            await LoginAsync("pilot", "pilot123");
            var givenUp = await control.GiveUpControlAsync(new PrireRaRequest<CopterIdListRequestData> { Data = new CopterIdListRequestData { CopterUuids = new[] { "copter-001" } } });
            Assert.Equal(ErrorCode.NoError, givenUp.Data.Result.Single().OperationResult);
            Assert.Empty((await users.GetCopterControlsAsync(new PrireRaRequest<EmptyData>())).Data);
        }

        [Fact]
        public async Task VersionCheckSeesNewerVersionOnServer()
        {
            var (needUpdate, latest) = await VersionCheckerHelper.NeedUpdateAsync(_server.Root + "/version/latest", "DorreVia", "1.1.9.0", 10000);
            Assert.True(needUpdate);
            Assert.Equal("1.2.0.0", latest.Version);
        }
    }
}
