/*
 * Code-behind for an alert about a bootloader update that only initialises its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.AlertView
{
    /// <summary>
    /// FirmwareUpdateBlNeedUpdateView.xaml 的交互逻辑
    /// </summary>
    public partial class FirmwareUpdateBlNeedUpdateView
    {
        public FirmwareUpdateBlNeedUpdateView()
        {
            InitializeComponent();
        }
    }
}
