using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using PrireRa.CommercialServices.Clients.Interfaces;
using PrireRa.CommercialServices.Models;
using PrireRa.CommericalServices.SQLiteDataAccess.EntityFramework;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using DorreVia.Tests.FlightControl;
using Xunit;
using Record = PrireRa.CommercialServices.Models.Record;
using FlightMode = PrireRa.CommercialServices.Models.FlightMode;

namespace DorreVia.Tests.Database
{
    /// <summary>
    /// The program's local SQLite store (SystemEnvir.DataProvider: SQLiteDataBaseProvider over SQLiteClient and
    /// ApplicationDbContext) on a database file in a temp folder of its own, for one test.
    /// </summary>
    public class TempDatabase : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dorrevia-db-" + Guid.NewGuid().ToString("N"));

        public TempDatabase()
        {
            Directory.CreateDirectory(_folder);
            ApplicationDbContext.DataSource = Path.Combine(_folder, "DorreVia.db");
            SystemEnvir.DataProvider.Rebuild();
            SystemEnvir.DataProvider.Init();
        }

        // the program's own client of the store (SQLiteClient, internal to it) on the same file
        internal static IClient Client() =>
            (IClient)Activator.CreateInstance(typeof(ApplicationDbContext).Assembly.GetType("PrireRa.IndustryToolDesktop.Managers.SQLiteClient"));

        public void Dispose()
        {
            SystemEnvir.DataProvider.Rebuild();
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// The local store as the view models reach it. Rebuild() opens a fresh context on the file, so what is read after
    /// it comes from the disk, as after a restart.
    /// </summary>
    public class LocalDatabaseTests : TempDatabase
    {
        private static IDataProvider Reopen()
        {
            SystemEnvir.DataProvider.Rebuild();
            return SystemEnvir.DataProvider;
        }

        // as ViewModelLocator registers them; a listed drone takes its PTZ auto-middle from the settings
        internal static void RegisterWhatListedDronesRead()
        {
            if (!SimpleIoc.Default.IsRegistered<SoftwareSettingViewModel>()) SimpleIoc.Default.Register(() =>
            {
                // made without its constructor, whose culture setter holds the System.Speech voice that Mono lacks
                var setting = (SoftwareSettingViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(SoftwareSettingViewModel));
                setting.EnabledPTZYawAutoMiddle = "Y";
                setting.EnabledPTZPitchAutoMiddle = "N";
                return setting;
            });
            // WPF's brushes don't run under Mono: no colour source, which the provider allows (themeSource?.GetNext())
            if (!SimpleIoc.Default.IsRegistered<CopterThemeColorSource>()) SimpleIoc.Default.Register<CopterThemeColorSource>(() => null);
        }

        [Fact]
        public async Task Drones_are_added_paged_renamed_and_deleted()
        {
            RegisterWhatListedDronesRead();
            var db = SystemEnvir.DataProvider;
            foreach (var id in new[] { "A1", "B2" })
            {
                var link = new UdpConnection("127.0.0.1", 14550);
                await db.AddDrone(null, new CopterModel(UiContext.Shared) { Name = "drone " + id, CopterId = id, ConnectParam = "127.0.0.1:14550", Copter = (ICopter)Activator.CreateInstance(ConnectionTests.EHCopter2, link, true, true), RequestCopterID = "req-" + id, Adaptation = AdaptationType.Px4Pilot });
            }
            await db.AddDrone(null, new CopterModel(UiContext.Shared) { Name = "drone C3", CopterId = "C3", Copter = (ICopter)Activator.CreateInstance(ConnectionTests.FakeCopter2, 10, 2, null) });

            var first = await Reopen().GetDroneList(null, 0, 2);
            var second = await SystemEnvir.DataProvider.GetDroneList(null, 1, 2);
            Assert.Equal(3, first.TotalItemCount);
            Assert.Equal(new[] { "A1", "B2", "C3" }, first.Concat(second).Select(c => c.CopterId));
            // stored as a UDP drone (ConnectType.Socket), it comes back on a UDP link to the same address
            var udp = Assert.IsType<UdpConnection>(((ICopterCommunication)first[1].Copter).Connection);
            Assert.Equal("127.0.0.1:14550", udp.SuggestedName);
            // the copter-id request and the adaptation ride in ConnectParam after the address
            Assert.Equal("req-B2", first[1].RequestCopterID);
            Assert.Equal(AdaptationType.Px4Pilot, first[1].Adaptation);
            Assert.Equal(ConnectionTests.FakeCopter2, second[0].Copter.GetType());
            Assert.True(first[1].ImageViewModel.IsPTZYawSliderAutoResetToMiddle);
            Assert.False(first[1].ImageViewModel.IsPTZPitchSliderAutoResetToMiddle);
            Assert.Equal(new[] { "drone B2" }, (await SystemEnvir.DataProvider.GetDroneList(null, 0, 10, filterNameChars: "B")).Select(c => c.Name));

            // renamed and deleted as the drone list does it
            first[1].Name = "renamed";
            await SystemEnvir.DataProvider.UpdateDrone(null, first[1]);
            await SystemEnvir.DataProvider.DeleteDrone(null, first[0]);

            Assert.Equal("renamed", (await Reopen().FindDrone("B2")).Name);
            Assert.False(await SystemEnvir.DataProvider.IsExisted("A1"));
            Assert.Equal(2, (await SystemEnvir.DataProvider.GetDroneList(null, 0, 10)).TotalItemCount);
        }

        [Fact]
        public async Task Favourite_points_are_added_edited_deleted_and_paged()
        {
            for (int i = 0; i < 3; i++)
            {
                await SystemEnvir.DataProvider.AddFavWayPoint(null, new FavoritePoint { Name = "fav" + i, Latitude = 30 + i, Longitude = 114, Altitude = 20 });
            }

            var page = await Reopen().GetFavWayPointList(null, 0, 2);
            Assert.Equal(3, page.TotalItemCount);
            Assert.Equal(new[] { "fav0", "fav1" }, page.Select(w => w.Name));
            page[1].Name = "bridge";
            page[1].Altitude = 45;
            await SystemEnvir.DataProvider.UpdateFavWayPoint(null, page[1]);
            await SystemEnvir.DataProvider.DeleteFavWaypoints(null, new[] { page[0] });

            var left = await Reopen().GetFavWayPointList(null, 0, 10);
            Assert.Equal(new[] { "bridge", "fav2" }, left.Select(w => w.Name));
            Assert.Equal(45, left[0].Altitude);
            Assert.Equal(WaypointOptions.Favorite, left[0].EFEntity.Options);
        }

        [Fact]
        public async Task Drone_parameter_settings_are_listed_and_saved()
        {
            await SystemEnvir.DataProvider.AddDroneParmSetting(null, new DroneParmSetting { Name = "survey", TakeOffHeight = 30, ReturnHeight = 60, HorizontalCruiseSpeed = 8, LedStatus = Constraint.LedStatusOn });
            await SystemEnvir.DataProvider.AddDroneParmSetting(null, new DroneParmSetting { Name = "patrol", TakeOffHeight = 20, ReturnHeight = 50, HorizontalCruiseSpeed = 5, LedStatus = "0" });

            var listed = await Reopen().GetDroneParmSettingList(null, 0, 10);
            Assert.Equal(new[] { "survey", "patrol" }, listed.Select(p => p.Name));
            listed[1].ReturnHeight = 80;
            await SystemEnvir.DataProvider.UpdateDroneParmSetting(null, listed[1]);

            var saved = (await Reopen().GetDroneParmSettingList(null, 0, 10, "pat")).Single();
            Assert.Equal(80, saved.ReturnHeight);
            Assert.True(saved.CanModify);
        }

        [Fact]
        public async Task Flight_records_are_written_and_read_by_mode_and_time()
        {
            var start = new DateTimeOffset(2024, 5, 1, 10, 0, 0, TimeSpan.FromHours(8));
            for (int i = 0; i < 11; i++)
            {
                await SystemEnvir.DataProvider.AddRecord(null, new Record { CopterUnionId = "A1", Latitude = 30 + i * 0.001, Longitude = 114, Altitude = 50, Mode = i < 5 ? FlightMode.AUTO : FlightMode.RTL, RecordTime = start.AddSeconds(i) });
            }

            var reader = Reopen();
            Assert.Equal(11, (await reader.GetRecordList(null, 1, 20)).TotalItemCount);
            Assert.Equal(6, (await reader.GetRecordList(null, 1, 20, FlightMode.RTL)).Count);
            var window = await reader.GetRecordList(null, 1, 20, FlightMode.AUTO, start.AddSeconds(2), start.AddSeconds(3));
            Assert.Equal(new[] { 30.002, 30.003 }, window.Select(r => Math.Round(r.Latitude, 3)));
        }
    }
}
