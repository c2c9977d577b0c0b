/*
 * A numeric entry control whose text box TBSpeedDn is two-way bound to the DataContext's Text
 * value through InputTextValidConverter. The converter uses ParamType and FloatConverter to show
 * the source value in display units and to convert typed text back. MinValue and MaxValue hold raw
 * limits. Their callbacks convert the limits to display units, write them to _rangeRule and the
 * tip labels, and recheck the current text. Typing, the limit callbacks and TextChanged all feed
 * UpdateTipStatus, which shows or hides the out-of-range tip. The repeat buttons raise
 * IncreasedClick or DecreasedClick unless the value already sits at a limit. In that case they
 * show that limit's tip and lock the button for 500 ms.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Rules;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// ParamTextBoxView4.xaml 的交互逻辑
    /// </summary>
    public partial class ParamTextBoxView4 : UserControl
    {
        /// <summary>
        /// Holds the limits in display units, kept in step by the MinValue and MaxValue callbacks.
        /// </summary>
        private RangeRule _rangeRule = new RangeRule();
        public static readonly DependencyProperty TextBoxEnableProperty = DependencyProperty.Register(nameof(TextBoxEnable), typeof(bool), typeof(ParamTextBoxView4), new PropertyMetadata(true));
        public static readonly DependencyProperty TextBoxTextAlignmentProperty = DependencyProperty.Register(nameof(TextBoxTextAlignment), typeof(TextAlignment), typeof(ParamTextBoxView4), new PropertyMetadata(TextAlignment.Left));
        /// <summary>
        /// Converts both the new minimum and the current maximum, so the two tip labels always show
        /// the same unit.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(float), typeof(ParamTextBoxView4), new PropertyMetadata(0f, (s, e) =>
        {
            if (s is ParamTextBoxView4 pv)
            {
                var minValue = FloatConverter.ToTargetValue((float)e.NewValue, pv.ParamType, true);
                var maxValue = FloatConverter.ToTargetValue(pv.MaxValue, pv.ParamType, true);
                pv._rangeRule.Min = minValue;
                pv.TbMinTip.Text = minValue.ToString();
                pv.TbMaxTip.Text = maxValue.ToString();
                // Changing a limit can move the current value into or out of range, so the tip is
                // rechecked. Text that does not parse leaves the tip as it was.
                if (double.TryParse(pv.TBSpeedDn.Text, out double val))
                {
                    pv.UpdateTipStatus(minValue, maxValue, val);
                }
            }
        }));

        /// <summary>
        /// Mirrors the MinValue callback with the roles of the two limits swapped.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(float), typeof(ParamTextBoxView4), new PropertyMetadata(0f, (s, e) =>
        {
            if (s is ParamTextBoxView4 pv)
            {
                var minValue = FloatConverter.ToTargetValue(pv.MinValue, pv.ParamType, true);
                var maxValue = FloatConverter.ToTargetValue((float)e.NewValue, pv.ParamType, true);
                pv._rangeRule.Max = maxValue;
                pv.TbMaxTip.Text = maxValue.ToString();
                pv.TbMinTip.Text = minValue.ToString();
                if (double.TryParse(pv.TBSpeedDn.Text, out double val))
                {
                    pv.UpdateTipStatus(minValue, maxValue, val);
                }
            }
        }));

        public static readonly DependencyProperty IsEnabledRepeatButtonsProperty = DependencyProperty.Register("IsEnabledRepeatButtons", typeof(bool), typeof(ParamTextBoxView4), new PropertyMetadata(true, (s, e) =>
        {
            if (s is ParamTextBoxView4 pv)
            {
                // Collapsed rather than Hidden, so the hidden buttons also give up their layout
                // space.
                pv.RtbLeft.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
                pv.RtbRight.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }));

        /// <summary>
        /// No change callback is registered, so a new ParamType takes effect in the tips only at
        /// the next limit or text change.
        /// </summary>
        public static readonly DependencyProperty ParamTypeProperty = DependencyProperty.Register(nameof(ParamType), typeof(ParamsType), typeof(ParamTextBoxView4), new PropertyMetadata(ParamsType.Default));

        public event RoutedEventHandler EnterInput;
        public event RoutedEventHandler IncreasedClick;
        public event RoutedEventHandler DecreasedClick;

        public bool TextBoxEnable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(TextBoxEnableProperty); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(TextBoxEnableProperty, value); }
        }
        public TextAlignment TextBoxTextAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (TextAlignment)GetValue(TextBoxTextAlignmentProperty); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(TextBoxTextAlignmentProperty, value); }
        }
        public float MinValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (float)GetValue(MinValueProperty); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(MinValueProperty, value); }
        }

        public float MaxValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (float)GetValue(MaxValueProperty); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(MaxValueProperty, value); }
        }

        public bool IsEnabledRepeatButtons
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(IsEnabledRepeatButtonsProperty); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(IsEnabledRepeatButtonsProperty, value); }
        }

        public ParamsType ParamType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (ParamsType)GetValue(ParamTypeProperty); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ParamTypeProperty, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParamTextBoxView4()
        {
            InitializeComponent();
            // The view passes itself as converter parameter so the converter can read ParamType
            // and DataContext.
            CreateBinding(this, new InputTextValidConverter(), this);
        }

        /// <summary>
        /// 绑定转换器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateBinding(ParamTextBoxView4 view, IValueConverter converter, object converterParam = null)
        {
            // Path "Text" with no Source resolves against the DataContext. Delay writes back only
            // after 500 ms without further edits, and "0.00" shows two decimals.
            Binding bandingFloat = new Binding("Text")
            {
                Mode = BindingMode.TwoWay,
                Delay = 500,
                StringFormat = "0.00",
                Converter = converter,
                ConverterParameter = converterParam,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            view.TBSpeedDn.SetBinding(TextBox.TextProperty, bandingFloat);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateTipStatus(double minValue, double maxValue, double value)
        {
            // curMinDeta is the distance to the maximum and curMaxDeta the distance to the
            // minimum. The 1e-6 margin keeps a value equal to a limit within float rounding from
            // counting as out of range. With limits 0..10, 10.0000001 hides the tip, while 10.5
            // shows it.
            double curMinDeta = Math.Abs(value - maxValue);
            double curMaxDeta = Math.Abs(value - minValue);
            if ((value > maxValue && curMinDeta > 0.000001) || (value < minValue && curMaxDeta > 0.000001))
            {
                // Shows the general out-of-range text and hides the per-limit tips.
                TipView.Visibility = Visibility.Visible;
                TipViewText.Visibility = Visibility.Visible;
                MaxValueTip.Visibility = Visibility.Hidden;
                MinValueTip.Visibility = Visibility.Hidden;
            }
            else
            {
                // Only the container is hidden; its children keep whatever visibility they last
                // had.
                TipView.Visibility = Visibility.Hidden;
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TBSpeedDn_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key with Shift held is swallowed, so shifted digit keys cannot enter their
            // symbol characters.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                e.Handled = true;
                return;
            }

            // Digits, decimal point, minus, editing keys, Tab and Return go through to the text
            // box. Every other key is marked handled so it never arrives.
            if (e.Key == Key.OemPeriod ||
                e.Key == Key.Decimal ||
                (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                e.Key == Key.OemMinus ||
                e.Key == Key.Subtract ||
                e.Key == Key.Delete ||
                e.Key == Key.Back ||
                e.Key == Key.Tab ||
                e.Key == Key.Return)
            {
                return;
            }
            e.Handled = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TBSpeedDn_GotFocus(object sender, RoutedEventArgs e)
        {
            TapTipHelper.ShowVirtualKeyBoard();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TBSpeedDn_KeyDown(object sender, KeyEventArgs e)
        {
            // Return passes the preview filter above, so it reaches this handler and raises
            // EnterInput.
            if (e.Key == Key.Enter)
            {
                EnterInput?.Invoke(this, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TBSpeedDn_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty or unparsable text shows the general tip and skips the range check.
            if (string.IsNullOrEmpty(TBSpeedDn.Text) || !double.TryParse(TBSpeedDn.Text, out double specText))
            {
                TipView.Visibility = Visibility.Visible;
                TipViewText.Visibility = Visibility.Visible;
                MaxValueTip.Visibility = Visibility.Hidden;
                MinValueTip.Visibility = Visibility.Hidden;
                return;
            }
            // The text shows converted values, so the raw limits are converted the same way before
            // comparing.
            var minValue = FloatConverter.ToTargetValue(MinValue, ParamType, true);
            var maxValue = FloatConverter.ToTargetValue(MaxValue, ParamType, true);
            UpdateTipStatus(minValue, maxValue, specText);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Increased_Click(object sender, RoutedEventArgs e)
        {
            if (double.TryParse(TBSpeedDn.Text, out double val))
            {
                // The value counts as at MaxValue when within 1e-6. Disabling the RepeatButton
                // stops its auto-repeat while the maximum tip is shown.
                if (Math.Abs(val - MaxValue) < 0.000001)
                {
                    TipView.Visibility = Visibility.Visible;
                    TipViewText.Visibility = Visibility.Hidden;
                    MaxValueTip.Visibility = Visibility.Visible;
                    MinValueTip.Visibility = Visibility.Hidden;
                    (sender as RepeatButton).IsEnabled = false;
                    // The continuation runs off the UI thread, so re-enabling and hiding go
                    // through the Dispatcher. ApplicationIdle makes them wait until pending input
                    // and rendering work is done.
                    Task.Delay(500).ContinueWith(w =>
                    {
                        //延时监听按钮是否按下
                        this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            (sender as RepeatButton).IsEnabled = true;
                            TipView.Visibility = Visibility.Hidden;
                        }));
                    });
                }
                else
                {
                    // This handler does not change the text itself; it only raises IncreasedClick.
                    // Unparsable text makes the click do nothing.
                    TipView.Visibility = Visibility.Hidden;
                    IncreasedClick?.Invoke(this, e);
                }

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Decreased_Click(object sender, RoutedEventArgs e)
        {
            if (double.TryParse(TBSpeedDn.Text, out double val))
            {
                // The value counts as at MinValue when within 1e-6, which shows the minimum tip
                // instead of raising DecreasedClick.
                if (Math.Abs(val - MinValue) < 0.000001)
                {
                    TipView.Visibility = Visibility.Visible;
                    TipViewText.Visibility = Visibility.Hidden;
                    MaxValueTip.Visibility = Visibility.Hidden;
                    MinValueTip.Visibility = Visibility.Visible;
                    (sender as RepeatButton).IsEnabled = false;
                    Task.Delay(500).ContinueWith(w =>
                    {
                        // Re-enables the button and hides the tip on the UI thread once 500 ms
                        // have passed.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            (sender as RepeatButton).IsEnabled = true;
                            TipView.Visibility = Visibility.Hidden;
                        }));
                    });
                }
                else
                {
                    TipView.Visibility = Visibility.Hidden;
                    // Raised only when the value is parsable and not at the minimum.
                    DecreasedClick?.Invoke(this, e);
                }
            }
        }

        /// <summary>
        /// Converts between the bound source value and the text shown, in the unit chosen by the
        /// view's ParamType.
        /// </summary>
        public class InputTextValidConverter : IValueConverter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Only a float source is converted. With CmToM, 250 becomes 2.5 and is shown as
                // "2.50" through the binding's StringFormat. Other types pass through unchanged.
                if (parameter is ParamTextBoxView4 paramView && value is float valueF)
                {
                    return valueF.ToTargetValue(paramView.ParamType, true);
                }
                return value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // float.TryParse uses the current culture. With CmToM, "2.5" goes back to 250.
                // Null or unparsable text, or a DataContext that is not a ParamModel, returns
                // Binding.DoNothing, which leaves the source untouched.
                if (value != null && parameter is ParamTextBoxView4 paramView && paramView.DataContext is ParamModel model && float.TryParse(value.ToString(), out float newValue))
                {
                    return newValue.ToTargetValue(paramView.ParamType, false);
                }
                return Binding.DoNothing;
            }
        }
    }
}
