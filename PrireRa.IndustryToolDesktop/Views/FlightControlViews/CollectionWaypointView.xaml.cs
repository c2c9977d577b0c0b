/*
 * Waypoint collection panel. The IsShowedPanel dependency property drives its visibility, and the
 * on-screen keyboard is opened whenever a text box gains focus.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.FlightControlViews
{
    /// <summary>
    /// CollectionWaypointView.xaml 的交互逻辑
    /// </summary>
    public partial class CollectionWaypointView : UserControl
    {
        /// <summary>
        /// Each focus gain calls the helper again, including when focus moves from one box to the
        /// next.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TapTipHelper.ShowVirtualKeyBoard();
        }

        /// <summary>
        /// Defaults to true, so a panel with no binding is shown. The change callback runs only
        /// when the value actually changes, so the default alone never triggers it.
        /// </summary>
        public static readonly DependencyProperty IsShowedPanelProperty =
            DependencyProperty.Register("IsShowedPanel",
                typeof(bool),
                typeof(CollectionWaypointView),
                new PropertyMetadata(true,
                    (s, e) =>
                    {
                        CollectionWaypointView tmp = s as CollectionWaypointView;
                        if (tmp != null)
                        {
                            bool newV = (bool)e.NewValue;
                            // false maps to Hidden rather than Collapsed, so the panel still takes
                            // up its layout space.
                            tmp.Visibility = newV ? Visibility.Visible : Visibility.Hidden;
                        }
                    }));
        public bool IsShowedPanel
        {
            get { return (bool)GetValue(IsShowedPanelProperty); }
            set { SetValue(IsShowedPanelProperty, value); }
        }

        public CollectionWaypointView()
        {
            InitializeComponent();
        }
    }
}
