using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using StandInCamera = CameraDevice.Camera;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.Payloads
{
    public class CameraUdpTests : IDisposable
    {
        private readonly StandInCamera _camera = new StandInCamera(0, 0, Ports.FreeTcp(), Ports.TempFolder()).Start();

        public void Dispose()
        {
            _camera.Dispose();
            Directory.Delete(_camera.SdFolder, true);
        }

        // packet as PrireRaCameraControlViewModelBase.SendCommandAsync builds it: head, {0x52, data[8], len}, CRC
        private static byte _seq;
        private static Task<RequestContext> Send(PrireRaCameraUdpSender sender, CMDTYPE cmd, byte p1 = 0, byte dataLen = 2)
        {
            _seq++;
            var packet = new byte[] { 0x19, 10, _seq, 0xFF, 0xBE, 0xBB, 0x52, (byte)cmd, p1, 0, 0, 0, 0, 0, 0, dataLen, 0xCC, 0xCC };
            return sender.Request(_seq, packet, default, 30000);
        }

        [Fact]
        public async Task PrireRaCameraZoomsTakesPhotoAndRecordsWithReplies()
        {
            var sender = new PrireRaCameraUdpSender();
            PrireRaUdpCameraStatusEventArgs status = null;
            sender.ReceivedHeartbeat += (s, e) => status = e;
            sender.Connect("127.0.0.1", _camera.PrireRaPort, 0);
            try
            {
                Assert.Equal(Result.Succeeded, (await Send(sender, CMDTYPE.Ptz, 0x02)).Result);
                Assert.Equal(2, _camera.Zoom);
                Assert.Equal(Result.Succeeded, (await Send(sender, CMDTYPE.CaptureImag, 0x01)).Result);
                Assert.Single(Directory.GetFiles(_camera.SdFolder));
                Assert.Equal(Result.Succeeded, (await Send(sender, CMDTYPE.StartRecord, 0x01)).Result);
                Assert.True(status.IsRecording);
                Assert.Equal(SDState.NotFull, status.SDState);
                Assert.Equal(Result.Succeeded, (await Send(sender, CMDTYPE.StartRecord, 0x02)).Result);
                // stopping again: the camera answers with an error byte, which the sender reports as Failed
                Assert.Equal(Result.Failed, (await Send(sender, CMDTYPE.StartRecord, 0x02)).Result);
                // replies to the read commands carry no status byte and count as succeeded
                var total = await Send(sender, CMDTYPE.GetSDTotalSpace, 0, 0);
                Assert.Equal(Result.Succeeded, total.Result);
                Assert.Equal(32 * 1024 * 1024, (total.ReplyData[1] << 24) | (total.ReplyData[2] << 16) | (total.ReplyData[3] << 8) | total.ReplyData[4]);
            }
            finally
            {
                sender.Disconnect();
            }
        }

        [Fact]
        public async Task ViscaCameraZoomsTakesPhotoRecordsAndReportsItsCard()
        {
            var sender = new ViscaSender();
            sender.Connect("127.0.0.1", _camera.ViscaPort, 0);
            try
            {
                Assert.True(await sender.StartZoomIn());
                Assert.True(await sender.StopZoomIn());
                Assert.Equal(2, _camera.Zoom);
                Assert.True(await sender.TakePhoto());
                Assert.Equal(1, _camera.Photos);
                Assert.True(await sender.StartRecording());
                Assert.True(_camera.Recording);
                Assert.True(await sender.StopRecording());
                Assert.False(await sender.StopRecording());
                var sd = await sender.GetSDInfo(CancellationToken.None);
                Assert.Equal(SDCardStatus.InsertedAndLoaded, sd.Status);
                Assert.Equal(32, sd.Capacity);
            }
            finally
            {
                sender.Disconnect();
            }
        }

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
            using (var server = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            {
                server.Client.ReceiveTimeout = 30000;
                var sender = new ViscaSender();
                sender.Connect("127.0.0.1", ((System.Net.IPEndPoint)server.Client.LocalEndPoint).Port, 0);
                sender.StartSendingHeartbeatLoop("EH-0042", 11);
                try
                {
                    var from = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
                    var first = server.Receive(ref from);
                    var second = server.Receive(ref from);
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
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            var port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static int FreeUdp()
        {
            using var u = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0));
            return ((System.Net.IPEndPoint)u.Client.LocalEndPoint).Port;
        }

        public static string TempFolder() => Path.Combine(Path.GetTempPath(), "camera-sd-" + Guid.NewGuid().ToString("N"));
    }
}
