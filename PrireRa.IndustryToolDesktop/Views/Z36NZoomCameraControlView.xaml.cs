/*
 * Code-behind for Z36NZoomCameraControlView, a UserControl whose constructor only loads its
 * markup-defined layout.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Z36NZoomCameraControlView.xaml 的交互逻辑
    /// </summary>
    public partial class Z36NZoomCameraControlView : UserControl
    {
        public Z36NZoomCameraControlView()
        {
            InitializeComponent();
        }
    }
}
