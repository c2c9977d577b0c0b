/*
 * Code-behind for FavoriteWayPointManageView; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FavoriteWayPointManageView.xaml 的交互逻辑
    /// </summary>
    public partial class FavoriteWayPointManageView : UserControl
    {
        public FavoriteWayPointManageView()
        {
            InitializeComponent();
        }
    }
}
