/*
 * Code-behind for a title bar control whose Title dependency property is mirrored into
 * TitleTextBlock.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// FlightPlanTitleView.xaml 的交互逻辑
    /// </summary>
    public partial class FlightPlanTitleView : UserControl
    {

        public FlightPlanTitleView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Backed by TitleProperty so XAML can bind it; every change runs the registered callback,
        /// which copies the new string into TitleTextBlock, and the empty default never triggers
        /// it.
        /// </summary>
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// 标题
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
           DependencyProperty.Register(
              nameof(Title), typeof(string), typeof(FlightPlanTitleView),
              new PropertyMetadata(string.Empty, (s, e) =>
              {
                  (s as FlightPlanTitleView).TitleTextBlock.Text = e.NewValue as string;
              }));


    }
}
