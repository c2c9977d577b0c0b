/*
 * Code-behind for the FavoritePointMark user control; its constructor only loads the XAML layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FavoritePointMark.xaml 的交互逻辑
    /// </summary>
    public partial class FavoritePointMark : UserControl
    {
        public FavoritePointMark()
        {
            InitializeComponent();
        }
    }
}
