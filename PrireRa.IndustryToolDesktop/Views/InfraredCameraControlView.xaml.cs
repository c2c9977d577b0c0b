/*
 * Code-behind for a WPF user control with no logic beyond loading its XAML in the constructor.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// InfraredCameraControlView.xaml 的交互逻辑
    /// </summary>
    public partial class InfraredCameraControlView : UserControl
    {
        public InfraredCameraControlView()
        {
            this.InitializeComponent();
        }
    }
}
