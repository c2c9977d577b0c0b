/*
 * Code-behind for a user control whose constructor only builds its XAML-defined content; the class
 * adds no members or behavior of its own.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// NewPIDParamsView4.xaml 的交互逻辑
    /// </summary>

    public partial class NewPIDParamsView4 : UserControl
    {
        public NewPIDParamsView4()
        {
            InitializeComponent();
        }
    }
}
