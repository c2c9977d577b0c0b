/*
 * Code-behind for Viewpro30XZoomCameraControlView; the UserControl's constructor only calls
 * InitializeComponent to load its markup-defined layout.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Viewpro30XZoomCameraControlView.xaml 的交互逻辑
    /// </summary>
    public partial class Viewpro30XZoomCameraControlView : UserControl
    {
        public Viewpro30XZoomCameraControlView()
        {
            InitializeComponent();
        }

    }
}
