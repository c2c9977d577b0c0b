/*
 * Code-behind for UnhookControlView; its constructor only calls InitializeComponent to load the
 * layout declared in markup.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// UnhookControlView.xaml 的交互逻辑
    /// </summary>
    public partial class UnhookControlView : UserControl
    {
        public UnhookControlView()
        {
            InitializeComponent();
        }
    }
}
