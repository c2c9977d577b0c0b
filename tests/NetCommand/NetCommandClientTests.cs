using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using NetCommandLib;
using PrireRa.CopterDispatcher.Net.Protocols;
using PrireRa.DtuService.Sdk.Client;
using Xunit;

namespace DorreVia.Tests.NetCommand
{
    // A command client on a loopback socket; the test plays the dispatcher that hands the socket's datagrams to the client,
    // and, through its own socket, the remote peer.
    public class NetCommandClientTests : IDisposable
    {
        private readonly UdpClient _socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly UdpClient _peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        private readonly NetCommandClientEty _client;

        public NetCommandClientTests()
        {
            _peer.Client.ReceiveTimeout = 5000;
            _client = new NetCommandClientEty(new MyUdpConnection(_socket, (IPEndPoint)_peer.Client.LocalEndPoint));
            Task.Run(async () =>
            {
                while (true)
                {
                    var result = await _socket.ReceiveAsync();
                    _client.EnqueueData(result.Buffer);
                }
            });
        }

        public void Dispose()
        {
            _client.Dispose();
            _socket.Close();
            _peer.Close();
        }

        private void PeerSend(params byte[] data) => _peer.Send(data, data.Length, (IPEndPoint)_socket.Client.LocalEndPoint);

        private byte[] PeerReceive()
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            return _peer.Receive(ref from);
        }

        [Fact]
        public async Task CommandGetsTheReplyWithItsUserContext()
        {
            var reply = _client.SendNetCommandAsync2(new NetDataPacket());
            var request = PeerReceive();
            Assert.Equal(5, request.Length);
            Assert.Equal(0x2A, request[0]);
            int context = BitConverter.ToInt32(request, 1);
            var other = BitConverter.GetBytes(context + 1);
            PeerSend(0);
            PeerSend(0x2A, other[0], other[1], other[2], other[3]);
            PeerSend(request);
            var answer = await reply;
            Assert.Equal(context, answer.Value.UserContext);
        }

        [Fact]
        public async Task NoReplyGivesNull()
        {
            Assert.Null(await _client.SendNetCommandAsync2(new NetDataPacket(), new CancellationTokenSource(300)));
        }

        [Fact]
        public void KeepAliveGoesOfflineWithoutDataAndOnlineWithData()
        {
            _client.IsLogined = true;
            Assert.True(_client.IsOnline);
            Assert.Equal(new byte[] { 0 }, PeerReceive());
            Assert.True(SpinWait.SpinUntil(() => !_client.IsOnline, 30000), "still online after 5 s without data");
            // the peer's keep-alive, sent each second as a peer does, brings it back
            for (int i = 0; i < 30 && !_client.IsOnline; i++)
            {
                PeerSend(0);
                SpinWait.SpinUntil(() => _client.IsOnline, 1000);
            }
            Assert.True(_client.IsOnline, "not online after data");
        }
    }
}
