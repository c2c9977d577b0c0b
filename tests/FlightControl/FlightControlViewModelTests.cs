using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using GMap.NET.WindowsPresentation;
using PrireRa.Copters;
using PrireRa.Geography;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using FlightActionType = PrireRa.CommercialServices.Models.FlightActionType;
using PrireRa.IndustryToolDesktop;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using DorreVia.Tests.Database;
using MavlinkDrone;
using Xunit;

namespace DorreVia.Tests.FlightControl
{
    /// <summary>
    /// The flight screen's view model (FlightControlViewModel2, 14 of its 15 pieces built) on the demo copter. Its
    /// constructor builds the map's marks and a WPF timer, which Mono can't: the view model is taken without it and given
    /// the selected copter as its copter list would.
    /// </summary>
    public class FlightControlViewModelTests
    {
        static FlightControlViewModelTests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ConnectionTests).TypeHandle);
        }

        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Answers the program's message box (PrireRaMessageBox) by its button, from another thread as its user would. The
        /// box's window is among the application's windows: the domain gets one, as the program has its App, if it has none.
        /// </summary>
        internal static Task AnswerMessageBox(string answer)
        {
            if (System.Windows.Application.Current == null)
                new System.Windows.Application();
            System.Windows.Window box = null;
            var answering = Task.Run(() =>
            {
                // the message box's frame (WinCommon4) holds its panel, once built: the text, then the row of buttons
                StackPanel panel = null;
                ConnectionTests.WaitFor(() => (box = System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().FirstOrDefault(w => w.GetType().Name == "WinCommon4")) != null
                    && (panel = (StackPanel)box.GetType().GetProperty("Content", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(box)) != null, "the message box");
                var buttons = (StackPanel)panel.Children.Last();
                buttons.Children.OfType<Button>().Single(b => (string)b.Content == answer).RaiseEvent(new System.Windows.RoutedEventArgs(ButtonBase.ClickEvent));
            });
            // unanswered, the box is closed so that its caller goes on and the failure is seen
            answering.ContinueWith(t => box?.Close(), TaskContinuationOptions.OnlyOnFaulted);
            return answering;
        }

        internal static FlightControlViewModel2 ViewModelSelecting(CopterModel copterModel, SynchronizationContext ui)
        {
            var vm = (FlightControlViewModel2)FormatterServices.GetUninitializedObject(typeof(FlightControlViewModel2));
            typeof(FlightControlViewModel2).GetField("_SelectedCopterEty", Private).SetValue(vm, copterModel);
            typeof(MapAndCopterRefViewModelBase2).GetField("_uiContext", Private).SetValue(vm, ui);
            return vm;
        }

        [Fact]
        public async Task Copter_list_first_request_lists_the_drones_stored_in_the_database()
        {
            using (new TempDatabase())
            {
                LocalDatabaseTests.RegisterWhatListedDronesRead();
                foreach (var id in new[] { "D1", "D2" })
                    await SystemEnvir.DataProvider.AddDrone(null, new CopterModel(UiContext.Shared) { Name = "stored " + id, CopterId = id, Copter = (ICopter)Activator.CreateInstance(ConnectionTests.FakeCopter2, 10, 2, null) });
                SystemEnvir.DataProvider.Rebuild();   // read back from the file, as at the next start

                // the list the constructor makes (InitCopterListManage), then the copter list view's first request
                var vm = ViewModelSelecting(null, UiContext.Shared);
                typeof(FlightControlViewModel2).GetProperty(nameof(FlightControlViewModel2.CollectionViewModel)).SetValue(vm, new GetCopterPagedListViewModel());
                vm.OnCollectionView_FirstRequestDataAsync();
                var listed = vm.CollectionViewModel.Collection;
                ConnectionTests.WaitFor(() => !vm.CollectionViewModel.IsFetchData && listed.Count == 2, "stored drones listed", 30, () => listed.Count.ToString());
                Assert.Equal(new[] { ("D1", "stored D1", 1), ("D2", "stored D2", 2) }, listed.Select(c => (c.CopterId, c.Name, c.CopterIndex)));
                Assert.All(listed, c => Assert.IsType(ConnectionTests.FakeCopter2, c.Copter));
                Assert.Same(listed[1], vm.CollectionViewModel.FindShowedCopter("D2"));
            }
        }

        [Fact]
        public void Main_window_closing_asks_and_on_yes_disconnects_the_connected_copters()
        {
            // an application of its own (the message box takes the application's windows and resources), and the
            // configuration file the map position is written to at closing
            var setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = Path.Combine(Path.GetTempPath(), "dorrevia-close-" + Guid.NewGuid().ToString("N") + ".config");
            var domain = AppDomain.CreateDomain(nameof(Main_window_closing_asks_and_on_yes_disconnects_the_connected_copters), null, setup);
            try
            {
                domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("result", CloseMainWindowTwice().GetAwaiter().GetResult()));
                // answered No: the window stays open, the copter connected; answered Yes: it closes, the copter disconnected
                Assert.Equal("Cancel=True Connected=True | Cancel=False Connected=False", domain.GetData("result"));
                // the next start's map (its MapViewLoaded) opens where this one closed
                var next = AppDomain.CreateDomain("next start", null, setup);
                next.DoCallBack(() =>
                {
                    var vm = (FlightControlViewModel2)FormatterServices.GetUninitializedObject(typeof(FlightControlViewModel2));
                    var map = new MyGMapControl();
                    typeof(MapAndCopterRefViewModelBase2).GetField("_mapView", Private).SetValue(vm, map);
                    // after the position its base takes the Xi'an areas, WPF polygons Mono can't make (none here)
                    try { typeof(FlightControlViewModel2).GetMethod("MapViewLoaded", Private).Invoke(vm, null); }
                    catch (TargetInvocationException e) when (e.InnerException is ArgumentNullException) { }
                    AppDomain.CurrentDomain.SetData("map", $"{map.Position.Lat} {map.Position.Lng} {map.Zoom}");
                });
                Assert.Equal("22.6 114.1 15", next.GetData("map"));
            }
            finally
            {
                // not unloaded: under Mono an unload breaks the handles other tests hold (as StartChainTests' domains)
                File.Delete(setup.ConfigurationFile);
            }
        }

        private static async Task<string> CloseMainWindowTwice()
        {
            new System.Windows.Application();
            Desktop.StartChainTests.StartLanguageManager();
            SimpleIoc.Default.Register<MapCachingProgressViewModel>();
            SimpleIoc.Default.Register<LoginManager>();
            var ui = UiContext.Shared;

            // the constructor's steps that Mono can run (its map marks it can't): map, timers, copter list, closing message
            var vm = (FlightControlViewModel2)FormatterServices.GetUninitializedObject(typeof(FlightControlViewModel2));
            var map = new MyGMapControl { Position = new GMap.NET.PointLatLng(22.6, 114.1), Zoom = 15 };
            var mapBase = typeof(MapAndCopterRefViewModelBase2);
            mapBase.GetField("_uiContext", Private).SetValue(vm, ui);
            mapBase.GetField("_mapView", Private).SetValue(vm, map);
            mapBase.GetProperty("Markers").SetValue(vm, map.Markers);
            mapBase.GetField("_placemarkers", Private).SetValue(vm, new ObservableCollection<GMapMarker>());
            mapBase.GetField("_doubleTouchTimer", Private).SetValue(vm, new DispatcherTimer());
            typeof(FlightControlViewModel2).GetField("_timer", Private).SetValue(vm, new DispatcherTimer());
            mapBase.GetMethod("InitRefetchMap", Private).Invoke(vm, null);
            typeof(FlightControlViewModel2).GetProperty(nameof(FlightControlViewModel2.CollectionViewModel)).SetValue(vm, new GetCopterPagedListViewModel());
            typeof(FlightControlViewModel2).GetProperty(nameof(FlightControlViewModel2.LoginManager)).SetValue(vm, SimpleIoc.Default.GetInstance<LoginManager>());
            Messenger.Default.Register(vm, (Action<MainWindowClosingMvvmMsg>)Delegate.CreateDelegate(typeof(Action<MainWindowClosingMvvmMsg>), vm, "OnMainWindowClosing"));

            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ConnectionTests).TypeHandle);
            var model = new CopterModel(ui) { Name = "fake", CopterId = "F1", Copter = new PrireRa.Copters.FakeCopter(10, 10) };
            await model.Copter.ConnectAsync();
            vm.CollectionViewModel.Collection.Add(model);

            // the main window's Closing (App.Start.cs) sends the message; the question is answered by its button
            string Close(string answer)
            {
                var answering = AnswerMessageBox(answer);
                var closing = new MainWindowClosingMvvmMsg();
                Messenger.Default.Send(closing);
                answering.Wait();
                return $"Cancel={closing.Cancel} Connected={model.Copter.IsConnected}";
            }
            return Close("No") + " | " + Close("Yes");
        }

        [Fact]
        public async Task Take_off_command_then_hover_return_and_land_fly_the_demo_copter()
        {
            var ui = UiContext.Shared;
            var model = new CopterModel(ui) { Copter = new PrireRa.Copters.FakeCopter(10, 10) };
            var copter = model.Copter;
            await copter.ConnectAsync();
            var vm = ViewModelSelecting(model, ui);
            model.IsShowUnlockButton = false;

            await copter.UnlockAsync();   // as SlideToUnlockViewModel sends it
            vm.TakeOffCmd.Execute(10f);
            ConnectionTests.WaitFor(() => copter.Mode == FlightMode.LOITER && copter.Altitude == 10, "take off to 10 m", 30, () => $"{copter.Mode} {copter.Altitude} {copter.IsUnlocked} {model.IsEnabledTakeOffBtn}");
            ConnectionTests.WaitFor(() => model.IsEnabledTakeOffBtn, "take-off button enabled again");

            // hover, return and land as the flight screen calls them after its slider dialog
            await copter.FlyToAsync(copter.Latitude + 0.002, copter.Longitude);
            Assert.Equal(FlightMode.GUIDED, copter.Mode);
            await model.Hover();
            Assert.Equal(FlightMode.LOITER, copter.Mode);
            await model.ReturnToLaunch();
            Assert.Equal(FlightMode.RTL, copter.Mode);
            ConnectionTests.WaitFor(() => !copter.IsUnlocked, "returned home, landed and locked", 30, () => $"{copter.Mode} {copter.Altitude} {copter.State}");
            // CopterModel's IsUnlocked handler (on the UI context) shows the unlock button again
            ConnectionTests.WaitFor(() => model.IsShowUnlockButton, "unlock button shown");

            await copter.UnlockAsync();
            vm.TakeOffCmd.Execute(10f);
            ConnectionTests.WaitFor(() => copter.Mode == FlightMode.LOITER && copter.Altitude == 10 && model.IsEnabledTakeOffBtn, "second take off");
            model.IsShowUnlockButton = false;
            await model.Land();
            Assert.Equal(FlightMode.LAND, copter.Mode);
            ConnectionTests.WaitFor(() => !copter.IsUnlocked && model.IsShowUnlockButton, "landed, locked and the unlock button shown");

            await copter.DisconnectAsync();
            model.Dispose();
            ui.AssertNoneFailed();
        }

        [Fact]
        public async Task Way_line_of_a_simple_action_is_written_by_the_flight_screen_then_run_with_its_progress()
        {
            var ui = UiContext.Shared;
            var copter = new PrireRa.Copters.FakeCopter(10, 100);
            var model = new CopterModel(ui) { Name = "fake", Copter = copter, MissionQueueManager = new MissionQueueManager() };
            await copter.ConnectAsync();
            await copter.UnlockAsync();
            // Mono's WindowsBase lacks Dispatcher.Invoke(Action), which the survey and panorama actions' done handlers call
            // (for their own requests only): Mono can't compile those handlers, so the simple actions of every copter model
            // (this one's and those earlier tests left) leave the messenger for this message
            var subscriptions = (System.Collections.IEnumerable)typeof(Messenger).GetField("_subscriptions", Private).GetValue(Messenger.Default);
            foreach (var recipient in subscriptions.Cast<object>().Select(x => x.GetType().GetField("Recipient").GetValue(x)).OfType<SimpleActionViewModelBase>().ToList())
                Messenger.Default.Unregister<WritedWayLineDoneMvvmMsg>(recipient);
            var vm = ViewModelSelecting(model, ui);
            // the constructor's registration of the flight screen's messages (InitForFlightTrail)
            typeof(FlightControlViewModel2).GetMethod("InitForFlightTrail", Private).Invoke(vm, null);

            double lat = copter.Latitude, lng = copter.Longitude;
            var wayLine = new WayLine();
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakeOff, Altitude = 10 });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.GoTo, Latitude = lat + 0.001, Longitude = lng, Altitude = 20 });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.Return });
            WritedWayLineDoneMvvmMsg done = null;
            var sender = new object();
            Messenger.Default.Register<WritedWayLineDoneMvvmMsg>(sender, m => done = m);
            try
            {
                Messenger.Default.Send(new TryWritingWayLineFromSimpleActionMvvmMsg { Source = sender, TargetCopterModel = model, Wayline = wayLine, IsDoneThenAutoExecute = true });
                ConnectionTests.WaitFor(() => done != null, "way-line written", 30, () => string.Join(" | ", ui.Failed) + " " + model.IsEnabledWriteWpList);
                Assert.Equal(WriteState.Succeed, done.IsSucceeded);
                Assert.Same(model, done.SrcCopterModel);
                Assert.Same(sender, done.RequestSender);
                // written as the copter needs it: restart from the first item, take-off where the copter stands
                Assert.Equal(1f, await copter.GetParamAsync(MissionQueueManager.KEY_MIS_RESTART));
                var inCopter = (await copter.ReadMissionListAsync()).Missions.Skip(1).ToList();
                Assert.Equal(new[] { FlightCommand.TakeOff, FlightCommand.Waypoint, FlightCommand.ReturnToLaunch }, inCopter.Select(m => m.Command).ToArray());
                Assert.Equal(0, inCopter[0].Latitude);
                // started at once: the queue follows the copter through the way-line, which ends landed at home
                ConnectionTests.WaitFor(() => model.MissionQueueManager.CurrMissionIndex >= 2, "way-line progress", 30, () => $"{copter.Mode} {model.MissionQueueManager.CurrMissionIndex} {ui.Failed.Count}");
                ConnectionTests.WaitFor(() => !copter.IsUnlocked, "returned and landed", 30, () => $"{copter.Mode} {copter.Altitude}");
                Assert.True(GeographyUtils.CalcDistance2D(copter.Latitude, copter.Longitude, lat, lng) < 1);
                ui.AssertNoneFailed();
            }
            finally
            {
                Messenger.Default.Unregister(sender);
                Messenger.Default.Unregister(vm);
                await copter.DisconnectAsync();
                model.Dispose();
            }
        }

        [Fact]
        public async Task Stored_way_line_is_listed_picked_written_and_started_by_the_flight_screen()
        {
            // the way-lines saved on the flight-plan tab: a SQLite file in a temp folder
            var database = new TempDatabase();
            // App.OnStartup's language manager, which names the listed way-lines' actions (with no resources: "")
            Desktop.StartChainTests.StartLanguageManager();
            var ui = UiContext.Shared;
            var copter = new PrireRa.Copters.FakeCopter(10, 100);
            var model = new CopterModel(ui) { Name = "fake", Copter = copter, MissionQueueManager = new MissionQueueManager() };
            await copter.ConnectAsync();
            await copter.UnlockAsync();
            var vm = ViewModelSelecting(model, ui);
            // the constructor's list of stored way-lines
            typeof(FlightControlViewModel2).GetField("_collectionViewModelOfFlightPlan", Private).SetValue(vm, new GetWayLinePagedListViewModel());
            try
            {
                var saved = new WayLine { Name = "saved on tab 1" };
                saved.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakeOff, Altitude = 10 });
                saved.SubItems.Add(new MissionEx { ActionType = FlightActionType.GoTo, Latitude = copter.Latitude + 0.001, Longitude = copter.Longitude, Altitude = 20 });
                saved.SubItems.Add(new MissionEx { ActionType = FlightActionType.Return });
                Assert.True(await SystemEnvir.DataProvider.AddWayLine(null, saved));

                // the way-line button lists them in its popup
                vm.ShowFlightPlansToSelectCommand.Execute(null);
                ConnectionTests.WaitFor(() => vm.HasFlightPlanToSelect, "stored way-lines listed");
                Assert.True(model.IsShowImportWayLinePopup);
                var listed = Assert.Single(vm.CollectionViewModelOfFlightPlan.Collection);

                // one is picked: written to the selected copter, the popup closes, and the message box that says so is closed
                var answered = AnswerMessageBox("Close");
                vm.SelectedImportWayLineChangedCommand2.Execute(listed);
                ConnectionTests.WaitFor(() => model.WayLine != null && model.IsEnabledWriteWpList, "way-line written", 30,
                    () => string.Join(" | ", ui.Failed.Select(x => x.Message)));
                await answered;
                Assert.False(model.IsShowImportWayLinePopup);
                Assert.Equal(new[] { FlightCommand.TakeOff, FlightCommand.Waypoint, FlightCommand.ReturnToLaunch },
                    (await copter.ReadMissionListAsync()).Missions.Skip(1).Select(m => m.Command).ToArray());

                // and started: the queue follows the copter through it, which ends landed at home
                vm.StartWayLineCommand2.Execute(new System.Windows.Controls.Button());
                ConnectionTests.WaitFor(() => model.MissionQueueManager.CurrMissionIndex >= 2, "way-line progress", 30, () => $"{copter.Mode} {model.MissionQueueManager.CurrMissionIndex}");
                ConnectionTests.WaitFor(() => !copter.IsUnlocked, "returned and landed", 30, () => $"{copter.Mode} {copter.Altitude}");
                ui.AssertNoneFailed();
            }
            finally
            {
                await copter.DisconnectAsync();
                model.Dispose();
                database.Dispose();
            }
        }

        // a copter model on a UI context, linked to a stand-in drone of its own; unlinked after the test, whose UI work must not fail
        private static Task OnDroneCopter(Func<CopterModel, UiContext, Task> test) => OnDroneCopter((drone, model, ui) => test(model, ui));

        internal static async Task OnDroneCopter(Func<Drone, CopterModel, UiContext, Task> test)
        {
            var ui = UiContext.Shared;
            using (var drone = new Drone(0))
            {
                var model = await ConnectionTests.ConnectModel(drone, ui);
                await test(drone, model, ui);
                await model.Copter.DisconnectAsync();
                model.Dispose();
                ui.AssertNoneFailed();
            }
        }

        [Fact]
        public Task Stick_button_pushes_the_drones_rc_override_then_back_to_the_middle() => OnDroneCopter((model, ui) =>
        {
            var copter = model.Copter;
            var vm = ViewModelSelecting(model, ui);
            vm.SelectedCopter = copter;   // as the copter list's selection sets it
            ConnectionTests.WaitFor(() => copter.Channel3 == 1000, "throttle at rest");

            // Up: the throttle pushed (the drone's RC_CHANNELS report it), then the sticks back to the middle
            vm.UpCmd.Execute(null);
            ConnectionTests.WaitFor(() => copter.Channel3 == 1700, "throttle up", 30, () => copter.Channel3.ToString());
            ConnectionTests.WaitFor(() => copter.Channel3 == 1500 && copter.Channel1 == 1500, "sticks back to the middle");
            return Task.CompletedTask;
        });

        [Fact]
        public Task Landing_gear_test_lowers_then_raises_the_drones_landing_gear_until_stopped() => OnDroneCopter(async (model, ui) =>
        {
            var copter = (EHCopter)model.Copter;
            var texts = new ConcurrentQueue<string>();
            copter.GotLogData += (s, e) => texts.Enqueue(copter.StatusText);
            var vm = ViewModelSelecting(model, ui);

            vm.FrameTestCmd.Execute(null);
            Assert.True(vm.IsTestingLandGear);
            ConnectionTests.WaitFor(() => texts.Contains("LandingGear: RETRACT"), "landing gear lowered and raised");
            // "Stop the test": the loop ends within its 3 s wait, before it lowers the gear again
            vm.StopTestLoopLandGearCommand.Execute(null);
            await Task.Delay(4500);
            Assert.Equal(new[] { "LandingGear: DEPLOY", "LandingGear: RETRACT" }, texts.Where(t => t.StartsWith("LandingGear")));
            Assert.False(vm.IsTestingLandGear);
        });

        [Fact]
        public Task Stop_on_a_listed_copter_stops_its_way_line_and_hovers() => OnDroneCopter(async (model, ui) =>
        {
            var copter = model.Copter;
            ConnectionTests.WaitFor(() => copter.Latitude != 0, "position");
            Assert.Equal(MissionReadWriteResultType.Succeeded, (await copter.WriteMissionListAsync(new List<IMission> { Mission.CreateInitializeMission(),
                new Mission { Command = FlightCommand.TakeOff, Altitude = 5 },
                new Mission { Command = FlightCommand.Waypoint, Latitude = copter.Latitude + 0.01, Longitude = copter.Longitude, Altitude = 5 } }, 30000)).Type);
            await copter.UnlockAsync();
            ConnectionTests.WaitFor(() => copter.IsUnlocked, "unlocked");
            await copter.AutoAsync();
            ConnectionTests.WaitFor(() => copter.Mode == FlightMode.AUTO && copter.Altitude > 1, "on its way-line");

            ViewModelSelecting(null, ui).StopCmd.Execute(new ListBoxItem { DataContext = model });
            ConnectionTests.WaitFor(() => copter.Mode == FlightMode.LOITER, "hovering", 30, () => copter.Mode.ToString());
        });

        [Fact]
        public async Task Locate_on_a_listed_copter_selects_it_and_centres_the_map_on_it()
        {
            // App.OnStartup's language manager, for the tip the program shows (with no resources: "")
            Desktop.StartChainTests.StartLanguageManager();
            await OnDroneCopter(async (model, ui) =>
            {
                var copter = (CopterImplSharedPart)model.Copter;
                ConnectionTests.WaitFor(() => copter.IsPosValid, "GPS position");
                // its map mark at the copter, as AddMarkersForCopterModel puts it; the list that shows it, one selected
                var mark = new GMap.NET.PointLatLng(copter.Latitude, copter.Longitude);
                model.CopterMapContext.CopterMarker = new CpGMapMarker(mark);
                var vm = ViewModelSelecting(null, ui);
                var map = new MyGMapControl();
                typeof(MapAndCopterRefViewModelBase2).GetField("_mapView", Private).SetValue(vm, map);
                typeof(FlightControlViewModel2).GetProperty(nameof(FlightControlViewModel2.CollectionViewModel)).SetValue(vm, new GetCopterPagedListViewModel());
                model.CopterId = "L1";
                vm.CollectionViewModel.Collection.Add(model);
                vm.SelectedCopterEties = new List<CopterModel> { model };

                var answered = AnswerMessageBox("Close");
                vm.OpenComMapCmd.Execute(model);
                await answered;
                Assert.Same(model, vm.SelectedCopterEty);
                Assert.Equal(mark, map.Position);
            });
        }
    }
}
