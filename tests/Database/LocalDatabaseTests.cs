using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using PrireRa.CommercialServices.Clients.Interfaces;
using PrireRa.CommercialServices.Models;
using PrireRa.CommericalServices.SQLiteDataAccess.EntityFramework;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;
using Record = PrireRa.CommercialServices.Models.Record;

namespace DorreVia.Tests.Database
{
    using Copter = PrireRa.CommercialServices.Models.Copter;

    /// <summary>
    /// The program's local SQLite store (SQLiteClient over ApplicationDbContext, through IClient as SQLiteDataBaseProvider holds it), on a database file in a temp folder.
    /// A second SQLiteClient reads what the first wrote, as the program does after a restart.
    /// </summary>
    public class LocalDatabaseTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dorrevia-db-" + Guid.NewGuid().ToString("N"));

        public LocalDatabaseTests()
        {
            Directory.CreateDirectory(_folder);
            ApplicationDbContext.DataSource = Path.Combine(_folder, "DorreVia.db");
        }

        public void Dispose()
        {
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }

        // SQLiteClient is internal to the WPF exe, and Mono can't read that assembly's friend list (its WPF attributes).
        private static IClient Open()
        {
            var client = (IClient)Activator.CreateInstance(typeof(ApplicationDbContext).Assembly.GetType("PrireRa.IndustryToolDesktop.Managers.SQLiteClient"));
            client.Init();
            return client;
        }

        [Fact]
        public async Task Drones_are_added_paged_renamed_and_deleted()
        {
            var client = Open();
            var drones = new[] { "A1", "B2", "C3" }.Select(id => new Copter { UnionId = id, Name = "drone " + id, ConnectType = ConnectType.Socket, ConnectParam = "127.0.0.1:14550" }).ToList();
            foreach (var d in drones) await client.AddCopterAsync(d);

            var first = await client.GetCoptersAsync(1, 2);
            var second = await client.GetCoptersAsync(2, 2);
            Assert.Equal(3, first.TotalItemCount);
            Assert.Equal(new[] { "A1", "B2", "C3" }, first.Concat(second).Select(c => c.UnionId));
            Assert.Equal(new[] { "drone B2" }, (await client.GetCoptersAsync(1, 10, filterNameChars: "B")).Select(c => c.Name));

            // renamed as the drone list does it: on the entity of a freshly read page (the added one is still tracked)
            var listed = (await client.GetCoptersAsync(1, 10))[1];
            listed.Name = "renamed";
            await client.UpdateCopterAsync(listed);
            await client.DeleteCopterAsync(drones[0]);

            var reopened = Open();
            Assert.Equal("renamed", (await reopened.FindCopterAsync("B2")).Name);
            Assert.Equal(ConnectType.Socket, (await reopened.FindCopterAsync("C3")).ConnectType);
            Assert.False(await reopened.IsExisted("A1"));
        }

        [Fact]
        public async Task Way_line_is_saved_loaded_back_and_deleted()
        {
            // as ViewModelLocator registers it; the missions' actions come from it
            if (!SimpleIoc.Default.IsRegistered<ActionList>()) SimpleIoc.Default.Register<ActionList>(true);
            var wayLine = new WayLine { Name = "river" };
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.TakeOff, Altitude = 30 });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.GoTo, Name = "A", Latitude = 30.001, Longitude = 114.002, Altitude = 40 });
            wayLine.SubItems.Add(new MissionEx { ActionType = FlightActionType.Return });

            // as SQLiteDataBaseProvider.AddWayLine does
            wayLine.EFEntity.Name = wayLine.Name;
            wayLine.RefreshInnerFlightPlan();
            await Open().AddFlightPlanAsync(wayLine.EFEntity);

            // loaded back as GetWayLineList reads it (its RefreshMissionsByEfEty goes on into WPF types: the stored actions are checked)
            var plan = Assert.Single(await Open().GetFlightPlansAsync(1, 10, filterNameChars: "riv"));
            Assert.Equal("river", plan.Name);
            var actions = plan.FlightActions.ToList();
            Assert.Equal(new[] { "TakeOff", "GoTo", "Return" }, actions.Select(a => a.Type.ToString()));
            var goTo = Assert.IsType<GoToFlightAction>(actions[1]);
            Assert.Equal(30.001, goTo.Latitude);
            Assert.Equal(114.002, goTo.Longitude);
            Assert.Equal(40f, goTo.Altitude);

            // deleted as SQLiteDataBaseProvider.DeleteWayLine does, with the entity a page gave it
            await Open().DeleteFlightPlanAsync(plan);
            Assert.Empty(await Open().GetFlightPlansAsync(1, 10));
        }

        [Fact]
        public async Task Favourite_points_are_added_edited_deleted_and_paged()
        {
            var client = Open();
            for (int i = 0; i < 3; i++)
            {
                await client.AddWaypointAsync(new Waypoint { Name = "fav" + i, Latitude = 30 + i, Longitude = 114, Altitude = 20, Options = WaypointOptions.Favorite });
            }

            var reopened = Open();
            var page = await reopened.GetWaypointsAsync(1, 2);
            Assert.Equal(3, page.TotalItemCount);
            Assert.Equal(new[] { "fav0", "fav1" }, page.Select(w => w.Name));
            page[1].Name = "bridge";
            page[1].Altitude = 45;
            await reopened.UpdateWaypointAsync(page[1]);
            await reopened.DeleteWaypointAsync(new[] { page[0] });

            var left = await Open().GetWaypointsAsync(1, 10);
            Assert.Equal(new[] { "bridge", "fav2" }, left.Select(w => w.Name));
            Assert.Equal(45, left[0].Altitude);
            Assert.Equal(WaypointOptions.Favorite, left[0].Options);
        }

        [Fact]
        public async Task Drone_parameter_settings_are_listed_and_saved()
        {
            var client = Open();
            await client.AddDroneParmSettingAsync(new DroneParm { Name = "survey", TakeOffHeight = 30, ReturnHeight = 60, HorizontalCruiseSpeed = 8, LedStatus = "1" });
            await client.AddDroneParmSettingAsync(new DroneParm { Name = "patrol", TakeOffHeight = 20, ReturnHeight = 50, HorizontalCruiseSpeed = 5, LedStatus = "0" });

            var reopened = Open();
            var listed = await reopened.GetDroneParmSettingsAsync(1, 10);
            Assert.Equal(new[] { "survey", "patrol" }, listed.Select(p => p.Name));
            listed[1].ReturnHeight = 80;
            await reopened.UpdateDroneParmSettingAsync(listed[1]);

            Assert.Equal(80, (await Open().GetDroneParmSettingsAsync(1, 10, filterNameChars: "pat")).Single().ReturnHeight);
        }

        [Fact]
        public async Task Flight_records_are_written_and_read_by_mode_and_time()
        {
            var client = Open();
            var start = new DateTimeOffset(2024, 5, 1, 10, 0, 0, TimeSpan.FromHours(8));
            for (int i = 0; i < 11; i++)
            {
                await client.AddRecordAsync(new Record { CopterUnionId = "A1", Latitude = 30 + i * 0.001, Longitude = 114, Altitude = 50, Mode = i < 5 ? FlightMode.AUTO : FlightMode.RTL, RecordTime = start.AddSeconds(i) });
            }

            var reader = Open();
            Assert.Equal(11, (await reader.GetRecordsAsync(1, 20)).TotalItemCount);
            Assert.Equal(6, (await reader.GetRecordsAsync(1, 20, FlightMode.RTL)).Count);
            var window = await reader.GetRecordsAsync(1, 20, FlightMode.AUTO, start.AddSeconds(2), start.AddSeconds(3));
            Assert.Equal(new[] { 30.002, 30.003 }, window.Select(r => Math.Round(r.Latitude, 3)));
        }
    }
}
