/*
 * Code-behind for a settings control; the constructor only loads its markup, so all content lives
 * in the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SoftwareSettingView4.xaml 的交互逻辑
    /// </summary>
    public partial class SoftwareSettingView4 : UserControl
    {
        public SoftwareSettingView4()
        {
            InitializeComponent();
        }
    }
}
