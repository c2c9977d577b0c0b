/*
 * Window whose code-behind only loads its XAML, leaving content and behaviour to the markup and
 * its bindings.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// WinRefetchMap.xaml 的交互逻辑
    /// </summary>
    public partial class WinRefetchMap : Window
    {
        public WinRefetchMap()
        {
            InitializeComponent();
        }

    }
}
