/*
 * Loads the time view's markup and nothing more; display and bindings are defined in the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// TimeView.xaml 的交互逻辑
    /// </summary>
    public partial class TimeView : UserControl
    {
        public TimeView()
        {
            InitializeComponent();
        }
    }
}
