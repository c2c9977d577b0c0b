/*
 * Header user control exposing a Title dependency property, and each change to it is copied into
 * lbName.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// TitleHeader2.xaml 的交互逻辑
    /// </summary>
    public partial class TitleHeader2 : UserControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title",
         typeof(string), typeof(TitleHeader2), new PropertyMetadata(string.Empty, (s, e) =>
         {
             // Runs only when Title changes, so lbName keeps whatever text it starts with until
             // the first assignment, and assigning null sets lbName.Text to null.
             if (s is TitleHeader2 u)
                 u.lbName.Text = e.NewValue?.ToString();
         }));

        public TitleHeader2()
        {
            InitializeComponent();
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }
}
