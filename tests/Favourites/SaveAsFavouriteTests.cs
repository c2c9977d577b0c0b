using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.ViewModel;
using DorreVia.Tests.Database;
using static DorreVia.Tests.FlightControl.ConnectionTests;
using Xunit;

namespace DorreVia.Tests.Favourites
{
    /// <summary>
    /// The flight screen's "save as favourite": the copter's position goes to the confirm dialog's view model
    /// (CollectionWaypointViewModel), whose OK hands it to the favourites tab's FavoriteWayPointsViewModel, which stores it
    /// through SystemEnvir.DataProvider and lists it.
    /// </summary>
    public class SaveAsFavouriteTests : TempDatabase
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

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

                WaitFor(() => favourites.CollectionViewModel.Collection.Any(p => p.Name == "drone_1"), "favourite listed");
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
