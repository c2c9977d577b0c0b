/*
 * Code-behind for the camera SD file browser view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// CameraSDFileBrowerView.xaml 的交互逻辑
    /// </summary>
    public partial class CameraSDFileBrowerView : UserControl
    {
        public CameraSDFileBrowerView()
        {
            InitializeComponent();
        }
    }
}
