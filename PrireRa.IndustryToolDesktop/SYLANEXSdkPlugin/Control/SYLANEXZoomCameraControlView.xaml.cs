/*
 * Code-behind for a user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SYLANEXSdkPlugin.Control
{
    /// <summary>
    /// SYLANEXZoomCameraControlView.xaml 的交互逻辑
    /// </summary>
    public partial class SYLANEXZoomCameraControlView : UserControl
    {
        public SYLANEXZoomCameraControlView()
        {
            InitializeComponent();
        }
    }
}
