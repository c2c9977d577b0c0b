/*
 * Code-behind for a firmware-restart alert control that only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.AlertView
{
    /// <summary>
    /// FirmwareRestartView.xaml 的交互逻辑
    /// </summary>
    public partial class FirmwareRestartView
    {
        public FirmwareRestartView()
        {
            InitializeComponent();
        }
    }
}
