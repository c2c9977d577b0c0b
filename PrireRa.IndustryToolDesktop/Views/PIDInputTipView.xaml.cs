/*
 * Shows two status images driven by dependency properties. IsModified shows or hides ImgModified
 * directly, while setting IsDone to true shows ImgDone and starts a two-second DispatcherTimer
 * whose tick hides it again. On load the view subscribes to its host window's Closing event, and
 * that handler stops the timer and detaches the view's handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// PIDInputTipView.xaml 的交互逻辑
    /// </summary>
    public partial class PIDInputTipView : UserControl
    {
        private readonly System.Windows.Threading.DispatcherTimer _timer;

        public PIDInputTipView()
        {
            // The timer is created before InitializeComponent, so _timer is already set when any
            // IsDone change reaches the callback.
            this._timer = new System.Windows.Threading.DispatcherTimer();

            InitializeComponent();

            this._timer.Interval = TimeSpan.FromSeconds(2);
            this._timer.Tick += this.Timer_Tick;

            this.Loaded += this.PIDInputTipView_Loaded;
        }

        private void PIDInputTipView_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= this.PIDInputTipView_Loaded;
            
            var win = Window.GetWindow(this);
            // GetWindow gives null when the view has no host window, and then no cleanup on
            // closing is hooked up.
            if (win != null)
            {
                win.Closing += this.Win_Closing;
            }
        }

        private void Win_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Loaded -= this.PIDInputTipView_Loaded;
            (sender as Window).Closing -= this.Win_Closing;
            // 定时器释放
            // ReSharper disable once HeapView.DelegateAllocation
            this._timer.Stop();
            // ReSharper disable once HeapView.DelegateAllocation
            this._timer.Tick -= this.Timer_Tick;
        }

        /// <summary>
        /// Fires once per start. For example, setting IsDone to true shows ImgDone for about two
        /// seconds, after which it is hidden and the timer is stopped.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            this.ImgDone.Visibility = Visibility.Hidden;
            this._timer.Stop();
        }

        public static readonly DependencyProperty IsModifiedProperty = DependencyProperty.Register(nameof(IsModified),
            typeof(bool), typeof(PIDInputTipView), new PropertyMetadata(false, (s, e) =>
            {
                var view = s as PIDInputTipView;
                if (view != null)
                {
                    view.ImgModified.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Hidden;
                }
            }));

        public bool IsModified
        {
            get => (bool)this.GetValue(IsModifiedProperty);

            set => this.SetValue(IsModifiedProperty, value);
        }

        public static readonly DependencyProperty IsDoneProperty = DependencyProperty.Register(nameof(IsDone),
            typeof(bool?), typeof(PIDInputTipView), new PropertyMetadata(false, (s, e) =>
            {
                var view = s as PIDInputTipView;
                // IsDone is nullable, and null leaves both the image and the timer as they are.
                if (view != null && e.NewValue!=null)
                {
                    // The callback fires only on a real change, so setting true twice in a row
                    // does not show the image again after the timer has hidden it.
                    if ((bool) e.NewValue)
                    {
                        view.ImgDone.Visibility = Visibility.Visible;
                        view._timer.Start();
                    }
                    else
                    {
                        // ReSharper disable once HeapView.DelegateAllocation
                        view._timer.Stop();
                        // Setting IsDone to false cancels a pending tick before hiding the image
                        // at once.
                        view.ImgDone.Visibility = Visibility.Hidden;
                    }
                }
            }));

        public bool? IsDone
        {
            get => (bool?)this.GetValue(IsDoneProperty);

            set => this.SetValue(IsDoneProperty, value);
        }
    }
}
