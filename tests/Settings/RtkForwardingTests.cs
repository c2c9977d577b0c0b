using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DorreVia.Tests.FlightControl;
using PrireRa.Copters;
using PrireRa.GPS;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.Protocols.MAVLink;
using Xunit;

namespace DorreVia.Tests.Settings
{
    /// <summary>
    /// RTK corrections from the base station (UBloxM8P, fed without a serial port: no device here) go from the RTK
    /// page's view model, while its box is checked (IsEnabledDPGS), over the Messenger to a copter model that takes them
    /// (IsEnabledReceivedDGPSData), and over its MAVLink link as GPS_RTCM_DATA (SendDGPSDataAsync), to the copter's end
    /// of the UDP link that the test plays.
    /// </summary>
    public class RtkForwardingTests
    {
        // RTCM3 frame: 0xD3, 10-bit length 0x13, 19-byte message 1005, CRC-24Q (computed apart from the code)
        private static readonly byte[] Rtcm1005 = Enumerable.Range(0, 25)
            .Select(i => Convert.ToByte("D300133ED000038A0EDA5B6A1C465192F40D783C612A866B5F".Substring(i * 2, 2), 16)).ToArray();

        // UBX NAV-SVIN (class 0x01, id 0x3B, 40-byte payload): valid at offset 36, active at 37
        private static byte[] NavSvin(byte valid, byte active)
        {
            var msg = new byte[48];
            msg[0] = 0xB5; msg[1] = 0x62; msg[2] = 0x01; msg[3] = 0x3B; msg[4] = 40;
            msg[6 + 36] = valid;
            msg[6 + 37] = active;
            byte a = 0, b = 0;
            for (var i = 2; i < 46; i++) { a += msg[i]; b += a; }
            msg[46] = a; msg[47] = b;
            return msg;
        }

        [Fact]
        public async Task CorrectionsReachTheCopterAsRtcmMessages()
        {
            // the base station's reader; its serial bytes handed to its parser as its reading thread does
            var gps = (UBloxM8P) System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(UBloxM8P));
            var field = (Func<string, FieldInfo>) (n => typeof(UBloxM8P).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance));
            var queue = new System.Collections.Generic.Queue<byte>();
            field("bufQueue").SetValue(gps, queue);
            field("RTCMMessages").SetValue(gps, new System.Collections.Concurrent.ConcurrentQueue<byte[]>());
            void Feed(params byte[][] chunks)
            {
                foreach (var b in chunks.SelectMany(c => c)) queue.Enqueue(b);
                typeof(UBloxM8P).GetMethod("ParseBuffer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gps, null);
            }
            // the survey-in still running: no correction yet; once valid and done it is ready
            Feed(NavSvin(valid: 0, active: 1));
            Assert.False(gps.IsCorrectionReady);
            // a CFG-PRT reply (class 0x06, id 0x00, 20-byte payload) read before its 2 checksum bytes: its reading thread goes on
            Feed(new byte[] { 0xB5, 0x62, 0x06, 0x00, 20, 0 }.Concat(new byte[20]).ToArray());
            Feed(NavSvin(valid: 1, active: 0));
            Assert.True(gps.IsCorrectionReady);
            // a frame with a bad CRC is dropped, the good one queued
            var corrupt = (byte[]) Rtcm1005.Clone();
            corrupt[10] ^= 0x01;
            Feed(corrupt, Rtcm1005);

            using (var drone = new ConnectionTests.CopterEnd())
            {
                var copter = (EHCopter) Activator.CreateInstance(ConnectionTests.EHCopter2, drone.Link(), true, true);
                await copter.ConnectAsync();
                var model = new CopterModel(UiContext.Shared) { Copter = copter, IsEnabledReceivedDGPSData = true };

                drone.Heartbeat();   // the link is up (IsAbsolutelyConnected)
                ConnectionTests.WaitFor(() => copter.IsAbsolutelyConnected, "heartbeat taken");

                // the RTK page's view model hands on what its DGPS connector read only while its box is checked: the
                // first frame the copter gets is the one sent after checking it
                if (!GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.IsRegistered<USBPluginMonitor>())
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<USBPluginMonitor>(true);
                var rtk = new RTKConfigViewModel();
                var connector = typeof(RTKConfigViewModel).GetField("_dgpsConnector", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(rtk);
                var read = (EventHandler<DGPSDataEventArgs>) connector.GetType().GetField("GotDGPSData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(connector);
                read(connector, new DGPSDataEventArgs { Data = corrupt });
                rtk.IsEnabledDPGS = true;
                read(connector, new DGPSDataEventArgs { Data = gps.GetRTCMMessages() });

                // the next GPS_RTCM_DATA frame the copter's end gets (payload: flags, len, data[180]); null after 30 s
                async Task<byte[]> NextRtcmFrame()
                {
                    var end = DateTime.Now.AddSeconds(30);
                    while (DateTime.Now < end)
                    {
                        var receive = drone.Socket.ReceiveAsync();
                        if (await Task.WhenAny(receive, Task.Delay(30000)) != receive) break;
                        var frame = (await receive).Buffer;
                        if (frame.Length > 8 && frame[5] == MSG.GPS_RTCM_DATA) return frame;
                    }
                    return null;
                }
                var first = await NextRtcmFrame();
                Assert.Equal(Rtcm1005, first?.Skip(8).Take(first[7]).ToArray());

                // more than 4 fragments of 180 bytes: the fifth is fragment 0 of the next sequence number
                read(connector, new DGPSDataEventArgs { Data = new byte[900] });
                var flags = new System.Collections.Generic.List<byte>();
                for (int i = 0; i < 5; i++)
                {
                    var frame = await NextRtcmFrame();
                    if (frame == null) break;
                    flags.Add(frame[6]);
                }
                Assert.Equal(new[] { 0, 1, 2, 3, 0 }, flags.Select(f => (f >> 1) & 3));
                Assert.Equal(4, flags.Take(4).Count(f => f >> 3 == flags[0] >> 3));
                Assert.NotEqual(flags[0] >> 3, flags[4] >> 3);

                rtk.Dispose();
                model.Dispose();
                await copter.DisconnectAsync();
            }
        }
    }
}
