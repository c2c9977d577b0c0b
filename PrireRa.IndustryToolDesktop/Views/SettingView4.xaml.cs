/*
 * Code-behind for a settings view. The constructor reads a configuration key through ConfigHelper.
 * The first Loaded event passes the view to a helper that registers focus handling on its text
 * boxes, then detaches itself so this runs once.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// SettingView4.xaml 的交互逻辑
    /// </summary>
    public partial class SettingView4 : UserControl
    {
        public SettingView4()
        {
            InitializeComponent();
            this.Loaded += this.SettingView4_Loaded;
            this.SetTabItemDroneSettingVisibility();
        }

        private void SettingView4_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= this.SettingView4_Loaded; ;
            TextBoxGotFocusRegisterHelper.RegitsterTextBoxGotFocuseEvent(this);
        }

        private void SetTabItemDroneSettingVisibility()
        {
            // Only a value that parses as an integer enters the branch; a missing or non-numeric
            // setting skips it.
            if (int.TryParse(ConfigHelper.ReadKeyValue("IsReadyEH216S"), out var visibility))
            {
            }
        }
    }
}
