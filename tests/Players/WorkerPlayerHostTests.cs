using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PrireRa.ImageControl;
using Xunit;

namespace DorreVia.Tests.Players
{
    [Collection("Players")]
    public class WorkerPlayerHostTests
    {
        [Fact]
        public void StartsAPlayerAndFollowsItsStatusLinesUntilTheStreamStalls()
        {
            PlayerRun.EnsureDisplay();
            var source = new TcpListener(IPAddress.Loopback, 0);
            TcpClient client = null;
            source.Start();
            new Thread(() =>
            {
                try
                {
                    client = source.AcceptTcpClient();
                    for (int i = 0; i < 40; i++) { client.GetStream().Write(new byte[8192], 0, 8192); Thread.Sleep(50); }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();

            var events = new List<string>();
            var host = new WorkerPlayerHost();
            host.Init(IntPtr.Zero, new System.Windows.Size(400, 300), 3);
            host.NeededProcessFilename += (s, e) => e.Filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RtmpRtspH265Player.exe");
            host.Playing += (s, e) => { lock (events) events.Add("Playing"); };
            host.GotFrame += (s, e) => { lock (events) events.Add("GotFrame"); };
            host.LostFrame += (s, e) => { lock (events) events.Add("LostFrame"); };
            host.TimeoutReached += (s, e) => { lock (events) events.Add("TimeoutReached"); };
            try
            {
                // the window embedding (user32 FindWindow/SetParent) is Windows-only: under Mono that task stops there,
                // the reading of the player's output goes on
                host.StartProcessAndPlay($"rtmp://127.0.0.1:{source.LocalEndpoint.ToString().Split(':')[1]}/live");
                PlayerRun.WaitFor(() => { lock (events) return events.Contains("TimeoutReached"); }, 30);
                lock (events)
                {
                    Assert.Equal("LostFrame", events[0]);
                    Assert.Equal("Playing", events[1]);
                    Assert.Equal("GotFrame", events[2]);
                    Assert.True(events.LastIndexOf("GotFrame") < events.IndexOf("TimeoutReached"));
                }
            }
            finally
            {
                host.Kill();
                source.Stop();
                client?.Close();
            }
        }
    }
}
