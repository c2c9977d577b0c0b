/*
 * Code-behind for the FavoritePointListItemView user control; its constructor only loads the XAML
 * layout through InitializeComponent.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FavoritePointListItemView.xaml 的交互逻辑
    /// </summary>
    public partial class FavoritePointListItemView : UserControl
    {
        public FavoritePointListItemView()
        {
            InitializeComponent();
        }
    }
}
