using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using CloudServer;
using PrireRa.Copter.ClientSdk;
using Xunit;

// The SDK keeps its token and URLs in statics (InitializaConfiguration) that several test classes set: run tests one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorreVia.Tests.Settings
{
    /// <summary>
    /// Cloud login as LoginManager.LoginAsync does it (client from InitializaConfiguration.HOST, then the user
    /// heartbeat), against the cloud stand-in. LoginManager itself waits for CopterModel (issue 13).
    /// </summary>
    public class CloudLoginTests : IDisposable
    {
        private readonly Server _server;

        public CloudLoginTests()
        {
            _server = StartServer();
            InitializaConfiguration.UserHeartbeatUrl = _server.Root + "/userheartbeat";
        }

        internal static Server StartServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            return new Server(port).Start();
        }

        public void Dispose() => _server.Dispose();

        private async Task LoginAsync()
        {
            var host = InitializaConfiguration.HOST.Split('|').ToList();
            var login = await InitializaConfiguration.GetAccessTokenAsync(_server.Root, host[1], host[0], "pilot", "pilot123", "user_heartbeat copter_status");
            Assert.False(login.IsError, login.Error);
            InitializaConfiguration.AccessToken = login.AccessToken;
        }

        private static async Task<bool> WaitAsync(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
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
        public async Task LoginKeepsHeartbeatUntilLogout()
        {
            await LoginAsync();
            var heartbeat = new UserHeartbeatClient();
            Assert.True(await heartbeat.StartHeartbeatAsync());
            Assert.True(await WaitAsync(() => Online(2)));

            heartbeat.StopHeartbeat();
            Assert.True(await WaitAsync(() => !Online(1)));
        }

        [Fact]
        public async Task HeartbeatRefusedWithoutValidToken()
        {
            InitializaConfiguration.AccessToken = "not-issued";
            Assert.False(await new UserHeartbeatClient().StartHeartbeatAsync());
        }

        [Fact]
        public async Task LostServerRaisesDisconnected()
        {
            await LoginAsync();
            var heartbeat = new UserHeartbeatClient();
            var disconnected = new TaskCompletionSource<bool>();
            heartbeat.Disconnected += (s, e) => disconnected.TrySetResult(true);
            Assert.True(await heartbeat.StartHeartbeatAsync());

            _server.Dispose();
            Assert.Same(disconnected.Task, await Task.WhenAny(disconnected.Task, Task.Delay(10000)));
        }
    }
}
