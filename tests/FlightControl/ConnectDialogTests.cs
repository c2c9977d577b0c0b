using System;
using System.Threading;
using System.Threading.Tasks;
using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using DorreVia.Tests.Desktop;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;
using static DorreVia.Tests.FlightControl.FlightControlViewModelTests;

namespace DorreVia.Tests.FlightControl
{
    /// <summary>
    /// What a link needs before the drone's data comes: receiver pairing from the connect dialog, and the copter id
    /// that the forwarding server asks for.
    /// </summary>
    public class ConnectDialogTests
    {
        static ConnectDialogTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ConnectionTests).TypeHandle);
            // the dialog names its connect ways with App.OnStartup's language manager
            StartChainTests.StartLanguageManager();
        }

        [Fact]
        public void Pairing_from_the_connect_dialog_pairs_an_unpaired_drone_and_cancel_stops_it()
        {
            // the first pairing outlasts the test, so that its Cancel comes first however loaded the machine
            using (var drone = new Drone(0) { Paired = false, Satellites = 3, PairingSeconds = 3600 })
            {
                var prev = SynchronizationContext.Current;
                var ui = UiContext.Shared;
                SynchronizationContext.SetSynchronizationContext(ui);
                var vm = new ConnectionViewModel2();
                var window = new System.Windows.Window { DataContext = vm };
                vm.ViewLoadedCommand.Execute(window);
                var shown = Task.Factory.StartNew(() => window.ShowDialog(), TaskCreationOptions.LongRunning);   // modal until the dialog closes itself
                vm.SelectedConnectWay = new AvailableConnectWay { Type = ConnectTypeSelections.UDP, IpType = UdpIpType.UserDefine, Ip = "127.0.0.1", Port = drone.Port };
                vm.ConnectCommand.Execute(null);
                SynchronizationContext.SetSynchronizationContext(prev);
                WaitFor(() => vm.ConnectStep == 1 && vm.SelectedCopter?.Copter != null, "link opened");
                var copter = vm.SelectedCopter.Copter;
                PairingCompletedEventArgs completed = null;
                copter.PairingCompleted += (s, e) => completed = e;

                vm.GoToPairDirectlyCommand.Execute(null);
                WaitFor(() => copter.IsPairing, "pairing started");
                vm.CancelPairCommand.Execute(null);
                WaitFor(() => !copter.IsPairing, "pairing cancelled");
                Assert.False(drone.Paired);
                Assert.Null(completed);

                drone.PairingSeconds = 5;
                vm.RePairCommand.Execute(null);
                WaitFor(() => vm.IsConnected && vm.ConnectStep == 3, "paired and connected");
                Assert.Same(shown, Task.WhenAny(shown, Task.Delay(30000)).Result);
                Assert.True(completed.IsSuccessful);
                Assert.True(drone.Paired);
                Assert.True(vm.RemainingSecondsToPair > 0);
                copter.DisconnectAsync().Wait(5000);
                ui.AssertNoneFailed();
            }
        }

        [Fact]
        public async Task Forwarding_servers_copter_id_question_is_answered_by_the_copter_models_id()
        {
            using (var drone = new Drone(0) { CopterId = "E2-0042", Satellites = 3 })
            {
                // as the log-in manager puts a server's copter on its model, connected later
                var ui = UiContext.Shared;
                var model = new CopterModel(ui) { RequestCopterID = "E2-0042" };
                var copter = (EHCopter)Activator.CreateInstance(ConnectionTests.EHCopter2, new UdpConnection("127.0.0.1", drone.Port, 0), true, true);
                model.Copter = copter;
                int asked = 0;
                copter.ReceivedGettingCopterId += (s, e) => asked++;
                await copter.ConnectAsync(AdaptationType.Px4Pilot);

                WaitFor(() => copter.IsAbsolutelyConnected && copter.Latitude != 0, "the drone's data after the id");
                Assert.True(asked > 0);
                await copter.DisconnectAsync();
                ui.AssertNoneFailed();
            }
        }
    }
}
