using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using PrireRa.CommericalServices.SQLiteDataAccess.EntityFramework;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.Favourites
{
    /// <summary>
    /// The flight screen's "save as favourite": the copter's position goes to the confirm dialog's view model
    /// (CollectionWaypointViewModel), whose OK hands it to the favourites tab's FavoriteWayPointsViewModel, which stores it
    /// through SystemEnvir.DataProvider (a SQLite file in a temp folder) and lists it.
    /// </summary>
    public class SaveAsFavouriteTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "dorrevia-fav-" + Guid.NewGuid().ToString("N"));

        public SaveAsFavouriteTests()
        {
            Directory.CreateDirectory(_folder);
            ApplicationDbContext.DataSource = Path.Combine(_folder, "DorreVia.db");
            SystemEnvir.DataProvider.Rebuild();
            SystemEnvir.DataProvider.Init();
        }

        public void Dispose()
        {
            SystemEnvir.DataProvider.Rebuild();
            try { Directory.Delete(_folder, true); } catch (IOException) { }
        }

        [Fact]
        public async Task Copter_position_confirmed_as_favourite_is_stored_and_listed_on_the_favourites_tab()
        {
            // the favourites tab's view model without its map base's constructor (WPF's map control, not under Mono):
            // its list and the messages it takes, as its own constructor sets them up
            var favourites = (FavoriteWayPointsViewModel)FormatterServices.GetUninitializedObject(typeof(FavoriteWayPointsViewModel));
            typeof(FavoriteWayPointsViewModel).GetField("_collectionViewModel", Private).SetValue(favourites, new GetFavouritePointPageListViewModel());
            typeof(FavoriteWayPointsViewModel).GetMethod("InitForFavoritePointList", Private).Invoke(favourites, null);
            try
            {
                var dialogType = typeof(FavoriteWayPointsViewModel).Assembly.GetType("PrireRa.IndustryToolDesktop.ViewModel.CollectionWaypointViewModel");
                var dialog = Activator.CreateInstance(dialogType);
                Messenger.Default.Send(new ConfirmToSaveAsFavWaypointMvvmmsg { Name = "drone_1", Lat = 22.5431, Lng = 114.0579, Alt = 35 });
                ((ICommand)dialogType.GetProperty("SubmitCommand").GetValue(dialog)).Execute(new Window());

                var end = DateTime.Now.AddSeconds(30);
                while (!favourites.CollectionViewModel.Collection.Any(p => p.Name == "drone_1"))
                {
                    Assert.True(DateTime.Now < end, "favourite listed");
                    Thread.Sleep(20);
                }
                SystemEnvir.DataProvider.Rebuild();
                var stored = Assert.Single(await SystemEnvir.DataProvider.GetFavWayPointList(null, 0, 10));
                Assert.Equal(("drone_1", 22.5431, 114.0579, 35f), (stored.Name, stored.Latitude, stored.Longitude, stored.Altitude));
            }
            finally
            {
                Messenger.Default.Unregister(favourites);
            }
        }
    }
}
