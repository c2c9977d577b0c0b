/*
 * Code-behind for the TypeViewOfUD10 user control; its constructor only loads the XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// TypeViewOfUD10.xaml 的交互逻辑
    /// </summary>
    public partial class TypeViewOfUD10 : UserControl
    {
        public TypeViewOfUD10()
        {
            InitializeComponent();
        }
    }
}
