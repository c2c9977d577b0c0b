/*
 * Code-behind for the SYLANEXZoomCameraWith360PTZControlView UserControl; its constructor only
 * calls InitializeComponent to build its markup-defined content.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SYLANEXZoomCameraWith360PTZControlView.xaml 的交互逻辑
    /// </summary>
    public partial class SYLANEXZoomCameraWith360PTZControlView : UserControl
    {
        public SYLANEXZoomCameraWith360PTZControlView()
        {
            InitializeComponent();

        }
    }
}
