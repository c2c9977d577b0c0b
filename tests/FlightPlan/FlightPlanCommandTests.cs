using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using DorreVia.Tests.Database;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.FlightPlanTab
{
    /// <summary>
    /// The flight-plan tab's favourite points panel (favourites into the way-line, a favourite's edit saved or cancelled)
    /// and the way-line buttons "Export" / "Import", through FlightPlanViewModel2's commands.
    /// </summary>
    [Collection("Players")]   // Mono's file dialog on the X display, as the players
    public class FlightPlanCommandTests : TempDatabase
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        private const double Lat0 = 22.54, Lng0 = 114.05;   // outside the map's offset grids: map and copter coordinates agree

        // the tab's view model without its map base's constructor (WPF's map control, not under Mono): its map, its marks
        // (not drawn: WPF's shapes), its item limit and the selected way-line as its constructor and list set them
        internal static FlightPlanViewModel2 ViewModel(WayLine selected)
        {
            var vm = (FlightPlanViewModel2)FormatterServices.GetUninitializedObject(typeof(FlightPlanViewModel2));
            typeof(MapAndCopterRefViewModelBase2).GetField("_mapView", Private).SetValue(vm, new MyGMapControl());
            vm.GetType().GetProperty(nameof(vm.Markers)).SetValue(vm, new System.Collections.ObjectModel.ObservableCollection<GMap.NET.WindowsPresentation.GMapMarker>());
            typeof(FlightPlanViewModel2).GetField("countForLoadWayLineListView", Private).SetValue(vm, (int)ushort.MaxValue);
            typeof(FlightPlanViewModel2).GetField("_SelectedWayLine", Private).SetValue(vm, selected);
            return vm;
        }

        [Fact]
        public async Task Favourite_points_put_into_the_way_line_are_saved_with_it_when_the_item_panel_is_left()
        {
            var wayLine = new WayLine { Name = "patrol" };
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakeOff, Altitude = 30 });
            var item = new MissionEx { ActionType = FlightActionType.GoTo, Latitude = 22.5, Longitude = 114, Altitude = 20 };
            wayLine.SubItems.Add(item);
            Assert.True(await SystemEnvir.DataProvider.AddWayLine(null, wayLine));
            var vm = ViewModel(wayLine);
            vm.SelectedMissionEx = item;

            // "Selected item to this point" moves the selected item, "Add to the way-line" adds one after it
            vm.FavoriteCollectionSelectedChangedCommand.Execute(new FavoritePoint { Name = "gate", Latitude = Lat0, Longitude = Lng0, Altitude = 35 });
            typeof(FlightPlanViewModel2).GetField("_SelectedFavoritePoint", Private)
                .SetValue(vm, new FavoritePoint { Name = "yard", Latitude = Lat0 + 0.001, Longitude = Lng0, Altitude = 45 });
            vm.AddFavoritePointToMissionCommand.Execute(null);
            vm.LostFocusCommand.Execute(null);
            WaitFor(() => !wayLine.IsModified, "way-line saved");

            var goTos = Assert.Single(await Client().GetFlightPlansAsync(1, 10)).FlightActions.Skip(1).Cast<GoToFlightAction>();
            Assert.Equal(new[] { (Lat0, Lng0, 35f), (Lat0 + 0.001, Lng0, 45f) }, goTos.Select(g => (Math.Round(g.Latitude, 6), Math.Round(g.Longitude, 6), g.Altitude)));
        }

        [Fact]
        public void Take_off_from_the_copter_ticked_and_unticked_with_no_way_line_selected()
        {
            var vm = ViewModel(null);
            var isChecked = typeof(FlightPlanViewModel2).GetField("_EnabledSelectedCopterChecked", Private);
            isChecked.SetValue(vm, true);
            vm.EnabledSelectedCopterChangedCommand.Execute(null);
            isChecked.SetValue(vm, false);
            vm.EnabledSelectedCopterChangedCommand.Execute(null);
            Assert.Null(vm.SelectedCopter);
        }

        [Fact]
        public async Task Favourite_point_edit_is_undone_by_cancel_and_stored_by_save()
        {
            var point = new FavoritePoint { Name = "gate", Latitude = Lat0, Longitude = Lng0, Altitude = 35 };
            Assert.True(await SystemEnvir.DataProvider.AddFavWayPoint(null, point));
            var vm = ViewModel(null);
            typeof(FlightPlanViewModel2).GetField("_SelectedFavoritePoint", Private).SetValue(vm, point);

            point.Latitude = 22.6;
            vm.CancelFavoritePointChangeCommand.Execute(null);
            Assert.Equal(Lat0, point.Latitude);

            point.Altitude = 60;
            vm.SaveFavoritePointChangeCommand.Execute(null);
            SystemEnvir.DataProvider.Rebuild();
            var stored = Assert.Single(await SystemEnvir.DataProvider.GetFavWayPointList(null, 0, 10));
            Assert.Equal((Lat0, 60f), (stored.Latitude, stored.Altitude));
        }

        [Fact]
        public async Task Way_line_exported_as_file_is_imported_back_as_a_stored_way_line()
        {
            Desktop.StartChainTests.StartLanguageManager();
            var wayLine = new WayLine { Name = "river" };
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.GoTo, Latitude = Lat0, Longitude = Lng0, Altitude = 40 });
            Assert.True(await SystemEnvir.DataProvider.AddWayLine(null, wayLine));
            var vm = ViewModel(wayLine);
            vm.CollectionViewModel = new GetWayLinePagedListViewModel();
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + WayLineHelper.WAYLINE_FILE_EXT);
            try
            {
                Players.PlayerRun.AnswerFileDialog(vm.ExportCommand, file);
                Assert.True(File.Exists(file));
                // the imported way-line is selected, which queues its re-marking on the main window's dispatcher
                if (System.Windows.Application.Current == null) new System.Windows.Application();
                System.Windows.Application.Current.MainWindow = System.Windows.Application.Current.MainWindow ?? new System.Windows.Window();

                Players.PlayerRun.AnswerFileDialog(vm.ImportWaylineCommand, file);
                WaitFor(() => vm.CollectionViewModel.Collection.Count == 1, "imported way-line listed");
                WaitFor(() => vm.SelectedWayLine == vm.CollectionViewModel.Collection[0], "imported way-line selected");
                var plans = await Client().GetFlightPlansAsync(1, 10);
                Assert.Equal(new[] { "river", Path.GetFileNameWithoutExtension(file) }, plans.Select(p => p.Name).OrderBy(n => n != "river"));
                Assert.Equal(plans[0].FlightActionsStorage, plans[1].FlightActionsStorage);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
