using System.Windows;
using System.Windows.Controls;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// asks whether a favourite point moved or raised on the map is saved (FlightPlanViewModel2.ShowIsSavePointView)
    /// </summary>
    public partial class SavePointView : UserControl
    {
        private readonly FavoritePoint _point;

        public SavePointView(FavoritePoint point)
        {
            InitializeComponent();
            DataContext = _point = point;
        }

        private async void Save_Click(object sender, RoutedEventArgs e)
        {
            if (await SystemEnvir.DataProvider.UpdateFavWayPoint(SystemEnvir.UserName, _point))
                _point.IsModified = false;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            FavoritePointHelper.RecoverLocationByEfEty(_point);
            _point.IsAltitudeChanged = _point.IsLocationChanged = _point.IsModified = false;
            Close();
        }

        private void Close() => (Parent as Panel)?.Children.Remove(this);
    }
}
