/*
 * Code-behind for a user control that only loads its XAML-defined layout when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// MarkOfTarget.xaml 的交互逻辑
    /// </summary>
    public partial class MarkOfTarget : UserControl
    {
        public MarkOfTarget()
        {
            InitializeComponent();
        }
    }
}
