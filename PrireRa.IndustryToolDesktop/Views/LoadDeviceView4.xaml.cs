/*
 * Code-behind for a user control that only loads its XAML layout and holds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// LoadDeviceView4.xaml 的交互逻辑
    /// </summary>
    public partial class LoadDeviceView4 : UserControl
    {
        public LoadDeviceView4()
        {
            InitializeComponent();
        }
    }
}
