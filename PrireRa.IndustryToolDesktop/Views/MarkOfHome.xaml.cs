/*
 * Code-behind for a user control whose constructor does nothing beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// MarkOfHome.xaml 的交互逻辑
    /// </summary>
    public partial class MarkOfHome : UserControl
    {
        public MarkOfHome()
        {
            InitializeComponent();
        }
    }
}
