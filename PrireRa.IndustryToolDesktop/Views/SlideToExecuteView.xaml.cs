/*
 * User control code-behind that only loads its XAML and adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SlideToExecuteView.xaml 的交互逻辑
    /// </summary>
    public partial class SlideToExecuteView : UserControl
    {
        public SlideToExecuteView()
        {
            InitializeComponent();
        }
    }
}
