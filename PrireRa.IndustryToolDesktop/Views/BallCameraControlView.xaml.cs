/*
 * Code-behind for a user control that only loads its XAML layout and adds no logic of its own.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// BallCameraControlView.xaml 的交互逻辑
    /// </summary>
    public partial class BallCameraControlView : UserControl
    {
        public BallCameraControlView()
        {
            InitializeComponent();
        }
    }
}
