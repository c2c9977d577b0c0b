/*
 * Code-behind for a user control whose constructor only loads its XAML markup; it declares no
 * handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Views.ActionParamViews
{
    /// <summary>
    /// SGoToActionParamView.xaml 的交互逻辑
    /// </summary>
    public partial class SGoToActionParamView : UserControl
    {
        public SGoToActionParamView()
        {
            // Builds the element tree before any element is used.
            InitializeComponent();
        }
    }
}
