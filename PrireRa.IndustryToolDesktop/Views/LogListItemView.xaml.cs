/*
 * WPF code-behind for a user control that holds no logic of its own.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// LogListItemView.xaml 的交互逻辑
    /// </summary>
    public partial class LogListItemView : UserControl
    {
        public LogListItemView()
        {
            // Named elements from the XAML stay null until this call runs.
            this.InitializeComponent();
        }
    }
}
