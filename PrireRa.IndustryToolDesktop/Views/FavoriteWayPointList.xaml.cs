/*
 * Code-behind for the favorite waypoint list control; it holds no logic beyond loading the layout
 * defined in its markup.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for FavoriteWayPointList.xaml
    /// </summary>
    public partial class FavoriteWayPointListView : UserControl
    {
        public FavoriteWayPointListView()
        {
            InitializeComponent();
        }
    }
}
