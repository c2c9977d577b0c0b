using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using DorreVia.Tests.FlightControl;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.GPS;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.Protocols.MAVLink;
using Xunit;

namespace DorreVia.Tests.Settings
{
    /// <summary>
    /// RTK corrections from the base station (UBloxM8P, fed without a serial port as in tests/Libs/RtkBaseTests) go
    /// over the Messenger to a copter model that takes them (IsEnabledReceivedDGPSData), and over its MAVLink link as
    /// GPS_RTCM_DATA (SendDGPSDataAsync). The test plays the copter's end of the UDP link.
    /// </summary>
    public class RtkForwardingTests
    {
        static RtkForwardingTests() => RuntimeHelpers.RunClassConstructor(typeof(ConnectionTests).TypeHandle);

        private static readonly byte[] Rtcm1005 = Enumerable.Range(0, 25)
            .Select(i => Convert.ToByte("D300133ED000038A0EDA5B6A1C465192F40D783C612A866B5F".Substring(i * 2, 2), 16)).ToArray();

        [Fact]
        public async Task CorrectionsReachTheCopterAsRtcmMessages()
        {
            // the base station's reader, its serial bytes handed to its own parser
            var gps = (UBloxM8P) System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(UBloxM8P));
            var field = (Func<string, FieldInfo>) (n => typeof(UBloxM8P).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance));
            var queue = new System.Collections.Generic.Queue<byte>(Rtcm1005);
            field("bufQueue").SetValue(gps, queue);
            field("RTCMMessages").SetValue(gps, new System.Collections.Concurrent.ConcurrentQueue<byte[]>());
            typeof(UBloxM8P).GetMethod("ParseBuffer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gps, null);

            using (var drone = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int port = ((IPEndPoint) drone.Client.LocalEndPoint).Port;
                var copter = (EHCopter) Activator.CreateInstance(ConnectionTests.EHCopter2, new UdpConnection("127.0.0.1", port, 0), true, true);
                await copter.ConnectAsync();
                var model = new CopterModel(new SynchronizationContext()) { Copter = copter, IsEnabledReceivedDGPSData = true };

                // a heartbeat from the copter's end: the link is up (IsAbsolutelyConnected)
                var first = drone.ReceiveAsync();
                Assert.Same(first, await Task.WhenAny(first, Task.Delay(5000)));
                var heartbeat = MavlinkCodec.Pack(0, 1, 1, MSG.HEARTBEAT, MavlinkCodec.Payload(w => { w.Write(0u); w.Write((byte) 2); w.Write((byte) 3); w.Write((byte) 0); w.Write((byte) 3); w.Write((byte) 3); }));
                await drone.SendAsync(heartbeat, heartbeat.Length, (await first).RemoteEndPoint);
                ConnectionTests.WaitFor(() => copter.IsAbsolutelyConnected, "heartbeat taken");

                // as RTKConfigViewModel hands on what its DGPS connector read (it can't be made under Mono: USBPluginMonitor
                // holds a WPF HwndSource)
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new DGPSDataEventArgs { Data = gps.GetRTCMMessages() });

                byte[] rtcm = null;
                var end = DateTime.Now.AddSeconds(5);
                while (rtcm == null && DateTime.Now < end)
                {
                    var receive = drone.ReceiveAsync();
                    if (await Task.WhenAny(receive, Task.Delay(2000)) != receive) break;
                    var frame = (await receive).Buffer;
                    if (frame.Length > 8 && frame[5] == MSG.GPS_RTCM_DATA)
                    {
                        rtcm = frame.Skip(8).Take(frame[7]).ToArray(); // payload: flags, len, data[180]
                    }
                }
                Assert.Equal(Rtcm1005, rtcm);

                model.Dispose();
                await copter.DisconnectAsync();
            }
        }
    }
}
