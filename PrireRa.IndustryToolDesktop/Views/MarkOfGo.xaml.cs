/*
 * Turns presses on its buttons and slider into the control's own events, so a host listens to one
 * object instead of each inner element. The constructor attaches mouse and touch preview handlers
 * to four buttons and to the slider. Each handler re-raises with the original sender, so a host
 * can tell which button was pressed. The finalizer detaches the same set, and IsShowedSimpleStyle
 * swaps which of two views is visible.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// MarkOfGo.xaml 的交互逻辑
    /// </summary>
    public partial class MarkOfGo : UserControl
    {
        public MarkOfGo()
        {
            InitializeComponent();

            // View2 is itself a Button, so presses on the simple-style view raise the same events
            // as the other buttons.
            RegisterButtonEvent(BtnGo);
            RegisterButtonEvent(BtnGoAndQLoiter);
            RegisterButtonEvent(BtnGoAndCircle);
            RegisterButtonEvent(View2);

            // Mouse and touch both map onto one start and end pair, so hosts need not handle the
            // two input kinds separately.
            Slider.PreviewMouseLeftButtonDown += Slider_PreviewMouseLeftButtonDown;
            Slider.PreviewMouseLeftButtonUp += Slider_PreviewMouseLeftButtonUp;
            Slider.PreviewTouchDown += Slider_PreviewTouchDown;
            Slider.PreviewTouchUp += Slider_PreviewTouchUp;
        }

        /// <summary>
        /// Must detach exactly the handlers the constructor attached, and it runs only when the
        /// garbage collector finalizes the control.
        /// </summary>
        ~MarkOfGo()
        {
            UnregisterButtonEvent(BtnGo);
            UnregisterButtonEvent(BtnGoAndQLoiter);
            UnregisterButtonEvent(BtnGoAndCircle);
            UnregisterButtonEvent(View2);

            Slider.PreviewMouseLeftButtonDown -= Slider_PreviewMouseLeftButtonDown;
            Slider.PreviewMouseLeftButtonUp -= Slider_PreviewMouseLeftButtonUp;
            Slider.PreviewTouchDown -= Slider_PreviewTouchDown;
            Slider.PreviewTouchUp -= Slider_PreviewTouchUp;
        }

        /// <summary>
        /// Subscribes the shared forwarding handlers, so every registered button reports through
        /// the same four control events.
        /// </summary>
        private void RegisterButtonEvent(Button btn)
        {
            btn.PreviewMouseLeftButtonDown += Btn_PreviewMouseLeftButtonDown;
            btn.PreviewMouseLeftButtonUp += Btn_PreviewMouseLeftButtonUp;

            btn.PreviewTouchDown += Btn_PreviewTouchDown;
            btn.PreviewTouchUp += Btn_PreviewTouchUp;
        }

        private void UnregisterButtonEvent(Button btn)
        {
            btn.PreviewMouseLeftButtonDown -= Btn_PreviewMouseLeftButtonDown;
            btn.PreviewMouseLeftButtonUp -= Btn_PreviewMouseLeftButtonUp;

            btn.PreviewTouchDown -= Btn_PreviewTouchDown;
            btn.PreviewTouchUp -= Btn_PreviewTouchUp;
        }

        private void Btn_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            PreviewTouchDown?.Invoke(sender, e);
        }

        private void Btn_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            PreviewTouchUp?.Invoke(sender, e);
        }

        /// <summary>
        /// The event is declared with RoutedEventArgs, so subscribers reach the mouse data only by
        /// casting back to MouseButtonEventArgs.
        /// </summary>
        private void Btn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.PreviewMouseLeftButtonDown?.Invoke(sender, e);
        }

        private void Btn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.PreviewMouseLeftButtonUp?.Invoke(sender, e);
        }

        /// <summary>
        /// A slider press is reported as a start and its release as an end, letting the host
        /// bracket a value change.
        /// </summary>
        private void Slider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.SliderOfAltStartedChanged?.Invoke(sender, e);
        }

        private void Slider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.SliderOfAltEndedChanged?.Invoke(sender, e);
        }

        private void Slider_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            this.SliderOfAltStartedChanged?.Invoke(sender, e);
        }

        private void Slider_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            this.SliderOfAltEndedChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// These declarations hide the inherited UIElement events of the same names, so only
        /// handlers attached through a MarkOfGo-typed reference receive the forwarded calls.
        /// </summary>
        public event EventHandler<RoutedEventArgs> PreviewMouseLeftButtonDown;

        public event EventHandler<MouseButtonEventArgs> PreviewMouseLeftButtonUp;

        public event EventHandler<TouchEventArgs> PreviewTouchDown;

        public event EventHandler<TouchEventArgs> PreviewTouchUp;

        public event EventHandler<RoutedEventArgs> SliderOfAltStartedChanged;

        public event EventHandler<RoutedEventArgs> SliderOfAltEndedChanged;



        /// <summary>
        /// The default is false and the callback runs only when the value changes, so until it is
        /// first set to true the visibility of View1 and View2 comes from the XAML.
        /// </summary>
        public static readonly DependencyProperty IsShowedSimpleStyleProperty = DependencyProperty.Register("IsShowedSimpleStyle", typeof(bool), typeof(MarkOfGo), new PropertyMetadata(false, (s, e) => {
            if (s is MarkOfGo)
            {
                MarkOfGo @this = s as MarkOfGo;
                if (e.NewValue is bool)
                {
                    bool val = (bool)e.NewValue;
                    // True shows only View2 and false shows only View1; Hidden keeps the layout
                    // space of the hidden view reserved.
                    if (val)
                    {
                        @this.View1.Visibility = Visibility.Hidden;
                        @this.View2.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        @this.View1.Visibility = Visibility.Visible;
                        @this.View2.Visibility = Visibility.Hidden;
                    }
                }

            }
        }));

        public bool IsShowedSimpleStyle
        {
            get { return (bool)GetValue(IsShowedSimpleStyleProperty); }
            set { SetValue(IsShowedSimpleStyleProperty, value); }
        }


    }
}
