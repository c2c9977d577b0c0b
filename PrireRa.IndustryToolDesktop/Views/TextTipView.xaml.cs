/*
 * User control exposing a Text dependency property, and each change to it is copied into the Tb
 * element.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// TextTipView.xaml 的交互逻辑
    /// </summary>
    public partial class TextTipView : UserControl
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TextTipView), new PropertyMetadata(string.Empty, (s, e) =>
            {
                // The callback runs only on a change, so the empty default is never copied to Tb,
                // and assigning null sets Tb.Text to null.
                if (s is TextTipView u)
                    u.Tb.Text = e.NewValue?.ToString();
            }));

        public TextTipView()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
