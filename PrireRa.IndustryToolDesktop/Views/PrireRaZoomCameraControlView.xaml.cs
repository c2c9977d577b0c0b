/*
 * Code-behind for a user control whose constructor only loads the XAML layout.
 */
namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// PrireRaZoomCameraControlView.xaml 的交互逻辑
    /// </summary>
    public partial class PrireRaZoomCameraControlView : System.Windows.Controls.UserControl
    {
        public PrireRaZoomCameraControlView()
        {
            InitializeComponent();
        }
    }
}
