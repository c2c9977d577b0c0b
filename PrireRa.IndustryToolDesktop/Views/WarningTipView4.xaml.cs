/*
 * Code-behind for a warning tip control; the constructor only loads the XAML, and none of the
 * imported namespaces are used here.
 */
using System.Windows;
using System.Windows.Controls;
using PrireRa.CommercialServices.Models;
using System.Windows.Interop;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// WarningTipView4.xaml 的交互逻辑
    /// </summary>
    public partial class WarningTipView4 : UserControl
    {
        public WarningTipView4()
        {
            InitializeComponent();
        }
    }
}
