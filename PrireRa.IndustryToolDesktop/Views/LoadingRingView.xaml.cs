/*
 * Shows or hides a loading image and sets its size through two dependency properties whose change
 * callbacks update the named elements from the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// LoadingRingView.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingRingView : UserControl
    {

        public bool IsShowed
        {
            get
            {
                return (bool)GetValue(IsShowedProperty);
            }

            set
            {
                SetValue(IsShowedProperty, value);
            }
        }

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public LoadingRingView()
        {
            // Any exception thrown while loading the XAML is swallowed, so the control is still
            // constructed.
            try
            {
                InitializeComponent();
            }
            catch 
            {
            }
        }

        public static readonly DependencyProperty IsShowedProperty =
            DependencyProperty.Register("IsShowed", typeof(bool), typeof(LoadingRingView), new PropertyMetadata(true, (DependencyObject s, DependencyPropertyChangedEventArgs e) =>
            {
                var instance = s as LoadingRingView;
                if (instance != null)
                {
                    // IsShowed drives both IsEnabled and Visibility. Hidden keeps the image's
                    // layout space. The callback runs only on a change, so the default of true
                    // does not trigger it.
                    instance.Image.IsEnabled = (bool)e.NewValue;
                    instance.Image.Visibility = instance.Image.IsEnabled ? Visibility.Visible : Visibility.Hidden;
                }
            }));

        public static readonly DependencyProperty ImageWidthProperty =
           DependencyProperty.Register("ImageWidth", typeof(double), typeof(LoadingRingView), new PropertyMetadata(26d, (DependencyObject s, DependencyPropertyChangedEventArgs e) =>
            {
                var instance = s as LoadingRingView;
                if (instance != null)
                {
                    // The single value sets both the width and the height of the grid and the
                    // image, which keeps them square. The default is 26.
                    instance.ImageGrid.Width = (double)e.NewValue;
                    instance.ImageGrid.Height = (double)e.NewValue;
                    instance.Image.Width = (double)e.NewValue;
                    instance.Image.Height = (double)e.NewValue;
                }
            }));

    }
}
