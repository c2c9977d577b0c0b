/*
 * Code-behind for a user control whose constructor only runs InitializeComponent to build the
 * XAML-defined content.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// ImageTransmissionViews5.xaml 的交互逻辑
    /// </summary>
    public partial class ImageTransmissionViews5 : UserControl
    {
        public ImageTransmissionViews5()
        {
            InitializeComponent();
        }
    }
}
