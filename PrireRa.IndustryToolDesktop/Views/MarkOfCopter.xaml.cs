/*
 * Code-behind for a user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// MarkOfCopter.xaml 的交互逻辑
    /// </summary>
    public partial class MarkOfCopter : UserControl
    {
        public MarkOfCopter()
        {
            InitializeComponent();
        }
    }
}
