using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace DorreVia.Tests.Players
{
    [Collection("Players")]
    public class RtmpRtspH265PlayerTests
    {
        private const int PlayVideo = 0x406, StopVideo = 0x407;

        [Fact]
        public void OpensAndClosesTheStreamByWindowMessage()
        {
            var source = new TcpListener(IPAddress.Loopback, 0);
            var clients = new List<TcpClient>();
            var closed = 0;
            source.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = source.AcceptTcpClient();
                        lock (clients) clients.Add(client);
                        new Thread(() =>
                        {
                            try { while (true) { client.GetStream().Write(new byte[8192], 0, 8192); Thread.Sleep(50); } }
                            catch (System.Exception) { Interlocked.Increment(ref closed); }
                        }) { IsBackground = true }.Start();
                    }
                }
                catch (System.Exception) { }
            }) { IsBackground = true }.Start();
            try
            {
                using (var run = new PlayerRun("RtmpRtspH265Player", "TestH265", "-x", "400", "-y", "300", $"rtmp://127.0.0.1:{source.LocalEndpoint.ToString().Split(':')[1]}/live"))
                {
                    PlayerRun.WaitFor(() => clients.Count == 1);
                    run.Post(StopVideo);
                    run.WaitLine("ReplyStopVideo");
                    PlayerRun.WaitFor(() => closed == 1);
                    run.Post(PlayVideo);
                    run.WaitLine("ReplyPlayVideo");
                    PlayerRun.WaitFor(() => clients.Count == 2);
                }
            }
            finally
            {
                source.Stop();
                lock (clients) clients.ForEach(c => c.Close());
            }
        }

        [Fact]
        public void ReportsAnErrorWhenTheStreamCannotBeOpened()
        {
            using (var run = new PlayerRun("RtmpRtspH265Player", "TestBadUrl", "rtmp://127.0.0.1:1/live"))
            {
                Assert.Contains("refused", run.WaitLine("ReplyErrorOccured "));
            }
        }
    }
}
