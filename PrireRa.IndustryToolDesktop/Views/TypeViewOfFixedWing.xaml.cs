/*
 * Code-behind for a control defined entirely in XAML; construction only loads the markup.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// TypeViewOfFixedWing.xaml 的交互逻辑
    /// </summary>
    public partial class TypeViewOfFixedWing : UserControl
    {
        public TypeViewOfFixedWing()
        {
            InitializeComponent();
        }
    }
}
