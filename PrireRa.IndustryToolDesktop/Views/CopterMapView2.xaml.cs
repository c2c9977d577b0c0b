/*
 * Map view code-behind exposing two boolean dependency properties, both defaulting to true.
 * Changing IsShowedTitleView shows or collapses the TitleView element directly. IsShowedBezierLine
 * only stores its value, since its change callback is empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// CopterMapView2.xaml 的交互逻辑
    /// </summary>
    public partial class CopterMapView2 : UserControl
    {
        #region 依赖属性

        /// <summary>
        /// 依赖属性：是否显示页面的标题
        /// </summary>
        public static readonly DependencyProperty IsShowedTitleViewProperty =
            DependencyProperty.Register("IsShowedTitleView",
            typeof(bool), typeof(CopterMapView2),
            new PropertyMetadata(true, (s, e) =>
            {
                CopterMapView2 view = s as CopterMapView2;
                if (view != null)
                {
                    // Runs only when the value changes, so the initial true leaves TitleView as
                    // the XAML sets it; false collapses it, freeing its layout space.
                    view.TitleView.Visibility = ((bool)e.NewValue) ?
                        Visibility.Visible : Visibility.Collapsed;
                }
            }));

        public bool IsShowedTitleView
        {
            get { return (bool)base.GetValue(IsShowedTitleViewProperty); }
            set { base.SetValue(IsShowedTitleViewProperty, value); }
        }

        /// <summary>
        /// 依赖属性：是否显示贝塞尔曲线
        /// </summary>
        public static readonly DependencyProperty IsShowedBezierLineProperty =
            DependencyProperty.Register("IsShowedBezierLine",
            typeof(bool), typeof(CopterMapView2),
            new PropertyMetadata(true, (s, e) =>
            {
            }));

        public bool IsShowedBezierLine
        {
            get { return (bool)base.GetValue(IsShowedBezierLineProperty); }
            set { base.SetValue(IsShowedBezierLineProperty, value); }
        }

        #endregion 依赖属性

        public CopterMapView2()
        {
            InitializeComponent();
        }

    }
}
