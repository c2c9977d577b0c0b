/*
 * Code-behind for a user control whose constructor only loads the XAML layout.
 */
namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// PrireRaBallCameraControlView.xaml 的交互逻辑
    /// </summary>
    public partial class PrireRaBallCameraControlView : System.Windows.Controls.UserControl
    {
        public PrireRaBallCameraControlView()
        {
            InitializeComponent();
        }
    }
}
