/*
 * WPF code-behind whose constructor only loads the control's XAML-declared content and adds no
 * behavior of its own.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// CastWarehouseControlView.xaml 的交互逻辑
    /// </summary>
    public partial class CastWarehouseControlView : UserControl
    {
        public CastWarehouseControlView()
        {
            this.InitializeComponent();
        }
    }
}
