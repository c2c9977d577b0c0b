using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.Protocols.MAVLink;
using Xunit;

namespace DorreVia.Tests.FlightControl
{
    /// <summary>
    /// One connected copter in CopterModel, linked as ConnectionViewModel2 links it: its UDP connect (EHCopter2 over
    /// UdpConnection, ConnectAsync(Px4Pilot), copter-id request) and the dialog's demo connect (FakeCopter2).
    /// </summary>
    public class ConnectionTests
    {
        internal static readonly Type EHCopter2 = typeof(CopterModel).Assembly.GetType("PrireRa.IndustryToolDesktop.Models.EHCopter2");
        internal static readonly Type FakeCopter2 = typeof(CopterModel).Assembly.GetType("PrireRa.IndustryToolDesktop.Models.FakeCopter2");

        static ConnectionTests()
        {
            // The copter layer posts its property changes to the context it first sees (UIOperationDispatcher), in the
            // program the WPF dispatcher's; here the tests' UI context, caught before a link's receive thread raises one.
            OnContext(UiContext.Shared, () =>
            {
                var first = new PrireRa.Copters.FakeCopter(10, 1);
                first.PropertyChanged += delegate { };
                first.ConnectAsync().Wait(30000);
            });
        }

        // runs what the program runs on its UI thread, with that thread's context current
        internal static void OnContext(SynchronizationContext context, Action action)
        {
            var prev = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try { action(); }
            finally { SynchronizationContext.SetSynchronizationContext(prev); }
        }

        // as ConnectionViewModel2.ConnectCopter
        internal static async Task<ICopter> ConnectCopter(IConnection connection)
        {
            var copter = (EHCopter)Activator.CreateInstance(EHCopter2, connection, true, true);
            await copter.ConnectAsync(AdaptationType.Px4Pilot);
            await copter.SendCopterIDRequest(null);
            return copter;
        }

        // a copter model made on the UI thread, as the program makes them (its DispatcherTimers tick there), with the copter
        // that ConnectCopter links to the stand-in drone, once the link is up
        internal static async Task<CopterModel> ConnectModel(Drone drone, SynchronizationContext ui)
        {
            CopterModel model = null;
            ui.Send(_ => model = new CopterModel(ui), null);
            model.Copter = await ConnectCopter(new UdpConnection("127.0.0.1", drone.Port, 0));
            WaitFor(() => model.Copter.IsAbsolutelyConnected, "link");
            return model;
        }

        // the library's copter on a link to the stand-in drone, once the drone's heartbeat came
        internal static async Task<EHCopter> ConnectToDrone(IConnection connection)
        {
            var copter = new EHCopter(connection);
            await copter.ConnectAsync();
            WaitFor(() => copter.HeartbeatCount > 0, "heartbeat");
            return copter;
        }

        /// <summary>The copter's end of a UDP link: MAVLink frames to the ground station that sent the first datagram.</summary>
        internal sealed class CopterEnd : IDisposable
        {
            public readonly UdpClient Socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            private IPEndPoint _gcs;
            private byte _seq;

            public UdpConnection Link() => new UdpConnection("127.0.0.1", ((IPEndPoint)Socket.Client.LocalEndPoint).Port, 0);

            public void Send(byte msgId, Action<System.IO.BinaryWriter> write)
            {
                if (_gcs == null)
                {
                    var first = Socket.ReceiveAsync();
                    Assert.True(first.Wait(30000), "no datagram from the ground station");
                    _gcs = first.Result.RemoteEndPoint;
                }
                var frame = MavlinkCodec.Pack(_seq++, 1, 1, msgId, MavlinkCodec.Payload(write));
                Socket.Send(frame, frame.Length, _gcs);
            }

            // in LOITER (custom mode 5)
            public void Heartbeat() => Send(MSG.HEARTBEAT, w => { w.Write(5u); w.Write((byte)2); w.Write((byte)3); w.Write((byte)0); w.Write((byte)3); w.Write((byte)3); });

            public void Text(byte severity, string text) => Send(MSG.STATUSTEXT, w => { w.Write(severity); w.Write(MavlinkCodec.Chars(text, 50)); });

            public void Dispose() => Socket.Dispose();
        }

        internal static void WaitFor(Func<bool> condition, string what, int seconds = 30, Func<string> extra = null)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out: " + what + " " + extra?.Invoke());
                Thread.Sleep(50);
            }
        }

        [Fact]
        public async Task Udp_connect_as_the_connection_view_makes_it_reads_the_drone_and_flies_it()
        {
            // no CopterModel on this link: its location handler moves the map markers, WPF
            using (var drone = new Drone(0))
            {
                var copter = (EHCopter)await ConnectCopter(new UdpConnection("127.0.0.1", drone.Port, 0));
                int heartbeats = 0;
                copter.HeartbeatReceived += (s, e) => heartbeats++;
                WaitFor(() => heartbeats > 0 && copter.IsAbsolutelyConnected && copter.Latitude != 0 && copter.PowerBattery.BatteryPer > 0, "heartbeat and telemetry");
                Assert.Equal(22.5431, copter.Latitude, 4);
                Assert.Equal(114.0579, copter.Longitude, 4);
                Assert.True(copter.PowerBattery.Voltage > 14);
                Assert.Equal((FlightMode.STABILIZE, CopterState.Locked), (copter.Mode, copter.State));

                var acks = new List<PrireraCopter.CommandAckEventArgs>();
                copter.InternalCopter.ReceivedCommandAck += (s, e) => { lock (acks) acks.Add(e); };
                var texts = new List<string>();
                copter.GotLogData += (s, e) => { lock (texts) texts.Add(copter.StatusText); };
                await copter.UnlockAsync();
                // an answer later than the copter waits for (a loaded machine): the pilot presses take-off again
                WaitFor(() => copter.TakeOffAsync(3).Result, "take-off accepted");
                WaitFor(() => copter.Altitude > 2.9 && copter.State == CopterState.Guided, "take off");
                await copter.ReturnToLaunchAsync();
                WaitFor(() => copter.Mode == FlightMode.RTL, "return");
                await copter.LandAsync();
                WaitFor(() => copter.Mode == FlightMode.LAND && !copter.IsUnlocked && copter.Altitude < 0.1, "landed and locked");

                // each command acknowledged as accepted, in order (one asked again after a late answer is answered twice; the
                // firmware version request the link makes itself aside)
                lock (acks)
                {
                    var accepted = acks.Where(a => a.Result == MAV_RESULT.ACCEPTED && a.Command != MAV_CMD.REQUEST_MESSAGE).Select(a => a.Command).Distinct().ToArray();
                    Assert.Equal(new[] { MAV_CMD.COMPONENT_ARM_DISARM, MAV_CMD.DO_SET_MODE, MAV_CMD.NAV_TAKEOFF, MAV_CMD.NAV_RETURN_TO_LAUNCH, MAV_CMD.NAV_LAND }, accepted);
                }
                lock (texts) Assert.Contains("Arming motors", texts);
                Assert.False(await copter.TakeOffAsync(3), "take-off while locked");
                await copter.DisconnectAsync();
            }
        }

        [Fact]
        public async Task Connect_check_reads_a_multirotors_parameter_set_and_its_airframe_gets_its_parameter_view()
        {
            var ui = UiContext.Shared;
            using (var drone = new Drone(0) { Satellites = 3 })
            {
                var model = await ConnectModel(drone, ui);
                // the connect check's window (WinCopterExamine, shown by Connect and "+") runs it once loaded, then closes
                var window = new System.Windows.Window();
                OnContext(ui, () => new CopterExamineViewModel { SelectedCopterEty = model }.LoadedCommand.Execute(window));
                WaitFor(() => window.DialogResult != null, "the connect check", 60, () => string.Join(" | ", ui.Failed));
                Assert.True(window.DialogResult);
                Assert.Equal(500f, Assert.IsType<OldFCDroneCommonParams>(model.FSParamsCache).WPNAV_SPEED.Value);
                // the setting panel's parameter view for the autopilot and airframe the copter reports
                var paramView = typeof(CopterModel).Assembly.GetType("PrireRa.IndustryToolDesktop.Converters.ApTypeAndCopterTypeToParamSettingViewConverter");
                Assert.Equal("DroneParamSettingView", paramView.GetMethod("Convert").Invoke(Activator.CreateInstance(paramView),
                    new object[] { new object[] { model.Copter.ApType, model.Copter.CopterType }, typeof(object), null, null })?.GetType().Name);
                await model.Copter.DisconnectAsync();
                ui.AssertNoneFailed();
            }
        }

        [Fact]
        public async Task Copter_model_shows_the_links_heartbeats_and_status_texts_and_flags_compass_errors()
        {
            // the copter's side of a UDP link: MAVLink heartbeats and status texts, no position
            using (var peer = new CopterEnd())
            {
                var model = new CopterModel(UiContext.Shared);
                int marks = 0;
                model.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(CopterModel.IsShowHeartbeatMark)) marks++; };
                model.Copter = await ConnectCopter(peer.Link());
                peer.Heartbeat();
                peer.Heartbeat();
                WaitFor(() => marks >= 2, "heartbeat marks");
                Assert.Equal(FlightMode.LOITER, model.Copter.Mode);

                peer.Text(4, "PreArm: Compass not calibrated");
                peer.Text(4, "EKF variance");
                // the log list is filled on the UI context, the warning flags on the link's thread after it
                WaitFor(() => model.LogInfos.Count == 2 && model.HasCompassError && model.IsShowedRedWarning, "status texts in the log list and the warning flags");
                Assert.Equal("EKF variance", model.LogInfos[0].Content);
                Assert.True(model.LogInfos[0].IsNewest);
                Assert.False(model.LogInfos[1].IsNewest);
                Assert.True(model.HasCompassError);
                Assert.True(model.IsShowedRedWarning);

                await model.Copter.DisconnectAsync();
            }
        }

        [Fact]
        public async Task Demo_connect_from_the_connect_dialog_gives_a_simulated_copter_whose_model_follows_heartbeat_and_mode()
        {
            // the dialog names its connect ways with App.OnStartup's language manager
            Desktop.StartChainTests.StartLanguageManager();
            var ui = UiContext.Shared;
            var window = new System.Windows.Window();
            var vm = new ConnectionViewModel2();
            OnContext(ui, () =>
            {
                vm.ViewLoadedCommand.Execute(window);
                vm.ConnectFakeCommand.Execute(null);
            });
            var shown = Task.Run(() => window.ShowDialog());   // modal until the command closes it
            Assert.Same(shown, await Task.WhenAny(shown, Task.Delay(30000)));
            Assert.True(shown.Result == true && vm.IsConnected);
            var model = vm.SelectedCopter;
            var copter = model.Copter;
            int marks = 0;
            model.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(CopterModel.IsShowHeartbeatMark)) marks++; };
            Assert.True(copter.IsConnected);
            // its one-second timer puts it in LOITER at 50 m
            WaitFor(() => copter.Mode == FlightMode.LOITER && marks > 0, "fake copter's timer and heartbeat");
            Assert.Equal(50, copter.Altitude);

            await copter.DisconnectAsync();
            Assert.False(copter.IsConnected);
            model.Dispose();
            Assert.Null(model.Copter);
            ui.AssertNoneFailed();
        }

        [Fact]
        public async Task Heartbeat_json_goes_five_times_over_the_copters_link_only_when_authorized()
        {
            using (var peer = new CopterEnd())
            {
                var copter = (EHCopter)Activator.CreateInstance(EHCopter2, peer.Link(), false, false);
                await copter.ConnectAsync();
                var model = new CopterModel(UiContext.Shared) { Copter = copter, RequestCopterID = "copter-001" };

                model.StartHeartbeatJsonLoopIfNeeded("token-1");   // not authorized: nothing
                model.IsConnectedFromAuthorized = true;
                model.StartHeartbeatJsonLoopIfNeeded("token-1");

                var texts = new List<string>();
                var end = DateTime.Now.AddSeconds(30);
                while (texts.Count < 5 && DateTime.Now < end)
                {
                    var receive = peer.Socket.ReceiveAsync();
                    if (await Task.WhenAny(receive, Task.Delay(30000)) != receive) break;
                    texts.Add(Encoding.UTF8.GetString((await receive).Buffer));
                }
                Assert.Equal(5, texts.Count);
                // no sixth (nor any from the call before authorizing)
                var sixth = peer.Socket.ReceiveAsync();
                Assert.NotSame(sixth, await Task.WhenAny(sixth, Task.Delay(3000)));
                Assert.All(texts, t => Assert.Contains("\"HttpAuthorization\":\"token-1\"", t));
                Assert.Contains("\"CopterID\":\"copter-001\"", texts[0]);
                Assert.Contains("\"Command\":4096", texts[0]);
                model.StopHeartbeatJsonLoopIfNeeded();
                await copter.DisconnectAsync();
            }
        }
        [Fact]
        public async Task Auto_reconnect_connects_the_copters_that_lost_their_link()
        {
            var linked = new CopterModel(UiContext.Shared) { Copter = new PrireRa.Copters.FakeCopter(10, 1) };
            var lost = new CopterModel(UiContext.Shared) { Copter = new PrireRa.Copters.FakeCopter(10, 1) };
            await linked.Copter.ConnectAsync();
            var vm = new PrireRa.IndustryToolDesktop.ViewModel.CoptersAutoReconnectViewModel { CopterList = new List<CopterModel> { linked, lost } };

            Assert.True(await vm.ReconnectAsync());
            Assert.True(lost.Copter.IsConnected);
            vm.CopterList.Add(new CopterModel(UiContext.Shared));   // a model without a copter can't be reconnected
            Assert.False(await vm.ReconnectAsync());
            linked.Dispose();
            lost.Dispose();
        }
    }
}
