/*
 * Code-behind for a user control with no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SearchlightControlView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchlightControlView : UserControl
    {
        public SearchlightControlView()
        {
            InitializeComponent();
        }
    }
}
