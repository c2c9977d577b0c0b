/*
 * Code-behind for T2D_10XZoomCameraControlView, a UserControl whose constructor only loads its
 * markup-defined layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// T2D_10XZoomCameraControlView.xaml 的交互逻辑
    /// </summary>
    public partial class T2D_10XZoomCameraControlView : UserControl
    {
        public T2D_10XZoomCameraControlView()
        {
            InitializeComponent();
        }

    }
}
