/*
 * Generic window whose content comes through its own Content dependency property, which defaults
 * to null, and which closes itself from a click handler.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// Interaction logic for WinCommon.xaml
    /// </summary>
    public partial class WinCommon : Window
    {
        public WinCommon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Declared on this class with the same name as Window.Content, so code typed as WinCommon
        /// reads and writes this property instead.
        /// </summary>
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
            nameof(Content),
            typeof(object),
            typeof(WinCommon)
            , new PropertyMetadata(null, (s, e) =>
            {
                var control = s as WinCommon;
                if (control != null)
                {
                    control.Content = e.NewValue;
                }
            }));

        /// <summary>
        /// Any click routed here closes the window; sender and event data are ignored.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
