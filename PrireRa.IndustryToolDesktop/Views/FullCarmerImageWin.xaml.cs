/*
 * Window whose code-behind only loads the layout defined in its XAML markup.
 */
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FullCarmerImageWin.xaml 的交互逻辑
    /// </summary>
    public partial class FullCarmerImageWin : Window
    {
        public FullCarmerImageWin()
        {
            InitializeComponent();
        }
    }
}
