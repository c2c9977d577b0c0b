/*
 * Code-behind for PrireRaUnhookControlView, a UserControl whose constructor only loads its markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// PrireRaUnhookControlView.xaml 的交互逻辑
    /// </summary>
    public partial class PrireRaUnhookControlView : UserControl
    {
        public PrireRaUnhookControlView()
        {
            InitializeComponent();
        }
    }
}
