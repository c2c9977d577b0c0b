/*
 * Code-behind for a user control that only loads its XAML layout and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// LogListView.xaml 的交互逻辑
    /// </summary>
    public partial class LogListView : UserControl
    {
        public LogListView()
        {
            InitializeComponent();
        }
    }
}
