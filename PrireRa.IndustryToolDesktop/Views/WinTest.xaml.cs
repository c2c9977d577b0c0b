/*
 * Window whose code-behind only loads the layout defined in its XAML.
 */
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// WinTest.xaml 的交互逻辑
    /// </summary>
    public partial class WinTest : Window
    {
        public WinTest()
        {
            InitializeComponent();
        }
    }
}
