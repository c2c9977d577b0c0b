/*
 * Code-behind for a user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// RTKConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class RTKConfigView : UserControl
    {
        public RTKConfigView()
        {
            InitializeComponent();
        }
    }
}
