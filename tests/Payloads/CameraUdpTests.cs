using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.Payloads
{
    public class CameraUdpTests
    {
        [Fact]
        public async Task RequestWithoutReplyEndsAsTimeout()
        {
            var sender = new PrireRaCameraUdpSender();
            sender.Connect("127.0.0.1", Ports.FreeUdp(), 0);
            try
            {
                var packet = new byte[18];
                var context = await sender.Request(7, packet, default, 300);
                Assert.Equal(Result.Timeout, context.Result);
                Assert.Null(context.ReplyData);
            }
            finally
            {
                sender.Disconnect();
            }
        }

        [Fact]
        public void ThroughTheForwardingServerTheSenderKeepsSendingItsCopterAndDevice()
        {
            // SYLANEXZoomCameraControlViewModel.TryInit on a forwarding server that serves several devices
            using (var server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                server.Client.ReceiveTimeout = 30000;
                var sender = new ViscaSender();
                sender.Connect("127.0.0.1", ((IPEndPoint)server.Client.LocalEndPoint).Port, 0);
                sender.StartSendingHeartbeatLoop("EH-0042", 11);
                try
                {
                    // two datagrams from one source (other tests' strays to a reused port come from elsewhere)
                    IPEndPoint firstFrom = null, from = new IPEndPoint(IPAddress.Any, 0);
                    byte[] first = null, second;
                    while (true)
                    {
                        second = server.Receive(ref from);
                        if (from.Equals(firstFrom)) break;
                        (first, firstFrom) = (second, from);
                    }
                    Assert.Equal(new byte[] { (byte)'E', (byte)'H', (byte)'-', (byte)'0', (byte)'0', (byte)'4', (byte)'2', 11 }, first);
                    Assert.Equal(first, second);
                }
                finally
                {
                    sender.Disconnect();
                }
            }
        }
    }

    static class Ports
    {
        public static int FreeTcp()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static int FreeUdp()
        {
            using var u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            return ((IPEndPoint)u.Client.LocalEndPoint).Port;
        }

        public static string TempFolder() => Path.Combine(Path.GetTempPath(), "camera-sd-" + Guid.NewGuid().ToString("N"));
    }
}
