/*
 * Code-behind for a user control that does nothing beyond loading its XAML layout in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SetFakeCopterStartPositionView.xaml 的交互逻辑
    /// </summary>
    public partial class SetFakeCopterStartPositionView : UserControl
    {
        public SetFakeCopterStartPositionView()
        {
            InitializeComponent();
        }
    }
}
