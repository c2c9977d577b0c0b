/*
 * User control with no behaviour in code; its constructor calls InitializeComponent, so all
 * content and bindings for this view come from the paired XAML.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.AlertView
{
    /// <summary>
    /// FirmwareUpdateView.xaml 的交互逻辑
    /// </summary>
    public partial class FirmwareUpdateView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FirmwareUpdateView()
        {
            InitializeComponent();
        }
    }
}
