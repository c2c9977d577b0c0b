/*
 * Window that loads its XAML and closes itself from a button click handler.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// WinImportingMap.xaml 的交互逻辑
    /// </summary>
    public partial class WinImportingMap : Window
    {
        public WinImportingMap()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Close raises the usual Closing and Closed events, so a Closing handler can still cancel
        /// it.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
