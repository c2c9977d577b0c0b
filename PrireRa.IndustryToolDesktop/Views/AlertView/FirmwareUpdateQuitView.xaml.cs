/*
 * Code-behind for a firmware-update quit alert that only loads its markup.
 */
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Views.AlertView
{
    /// <summary>
    /// FirmwareUpdateQuitView.xaml 的交互逻辑
    /// </summary>
    public partial class FirmwareUpdateQuitView
    {
        public FirmwareUpdateQuitView()
        {
            InitializeComponent();
        }
    }
}
