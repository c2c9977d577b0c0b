/*
 * Window that applies a drop shadow through the shared helper whenever it loads. Its Loaded and
 * Closing handlers are detached once closing begins.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// WinProgressReport.xaml 的交互逻辑
    /// </summary>
    public partial class WinProgressReport : Window
    {
        public WinProgressReport()
        {
            InitializeComponent();
            this.Loaded += WinCopterExamine_Loaded;
            this.Closing += WinCopterExamine_Closing;
        }

        /// <summary>
        /// Only unhooks this window's own two handlers and releases nothing else.
        /// </summary>
        private void Dispose()
        {
            this.Loaded -= WinCopterExamine_Loaded;
            this.Closing -= WinCopterExamine_Closing;
        }

        /// <summary>
        /// Stays subscribed until closing, so each Loaded event before then applies the shadow
        /// again.
        /// </summary>
        private void WinCopterExamine_Loaded(object sender, RoutedEventArgs e)
        {
            Helpers.DropShadowHelper.DropShadowToWindow(this);
        }

        private void WinCopterExamine_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Dispose();
        }
    }
}
