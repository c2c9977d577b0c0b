/*
 * Control that passes an enumerable, set through its ItemsSource property, to the inner
 * ItemControl for display.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// TextTipView2.xaml 的交互逻辑
    /// </summary>
    public partial class TextTipView2 : UserControl
    {
        /// <summary>
        /// Registered under the name "ItemsSource", which bindings and styles must use; the change
        /// callback copies each new value straight into ItemControl.ItemsSource.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(TextTipView2), new PropertyMetadata(null, (s, e) =>
               {
                   // The type check guards the cast; a null new value leaves the inner list with
                   // no source.
                   if (s is TextTipView2)
                   {
                       (s as TextTipView2).ItemControl.ItemsSource = (IEnumerable)e.NewValue;
                   }
               }));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public TextTipView2()
        {
            InitializeComponent();
        }
    }
}
