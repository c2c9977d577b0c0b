/*
 * Code-behind for a user control whose only member is a constructor calling InitializeComponent,
 * which builds the XAML-defined content and its named elements; the class itself adds no logic.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.SoftwareRegister.Framework;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Diagnostics;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// ParamSettingAndLoadDeviceCombineView.xaml 的交互逻辑
    /// </summary>
    public partial class ParamSettingAndLoadDeviceCombineView : UserControl
    {
        public ParamSettingAndLoadDeviceCombineView()
        {
            InitializeComponent();
        }

    }
}
