/*
 * Splits a signed decimal coordinate held in the Text dependency property into degree, minute and
 * second fields shown in three text boxes, and rebuilds Text whenever one of those fields changes.
 * The block flag stops the Text change callback from splitting again a value that a field setter
 * has just written. The key and text-input handlers limit typing to digits, minus and decimal
 * point, and move the caret between the three boxes at their edges.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// LatLngFormtTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class LatLngFormtTextBox : UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(LatLngFormtTextBox), new PropertyMetadata(string.Empty,
            (DependencyObject s, DependencyPropertyChangedEventArgs e) =>
            {
                var instance = s as LatLngFormtTextBox;
                if (instance!=null&&!instance.block)
                {
                    double val;
                    // A null or unparsable value is ignored, so the three fields keep their
                    // previous values.
                    if (e.NewValue == null || !double.TryParse(e.NewValue.ToString(), out val)) return;
                    instance.south = val < 0;
                    // The cast truncates toward zero. For -12.5: Degree = -12, dis = |(-12.5 -
                    // -12) * 60| = 30, Minute = 30, Second = 0. Each field setter rewrites Text,
                    // but block is set while it does so, so this callback does not run again.
                    instance.Degree = (int)val;
                    var dis = Math.Abs((val - instance.Degree) * 60);
                    instance.Minute = (int)dis;
                    instance.Second = (dis - instance.Minute) * 60;
                }
            }));

        bool block = false;
        /// <summary>
        /// Keeps the sign when Degree is 0. For -0.5, Degree is 0 and south is true, so the rebuilt
        /// value is -(0 + 30/60) = -0.5.
        /// </summary>
        bool south = false;

        public event PropertyChangedEventHandler PropertyChanged;
        int _Degree;
        int _Minute;
        double _Second;

        public double Second
        {
            get { return _Second; }
            set
            {
                if (_Second != value)
                {
                    _Second = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Second)));
                    block = true;
                    var isSouth = Degree < 0 || (Degree == 0 && south);
                    // Rebuilds the value from the absolute degree plus minutes and seconds. For
                    // Degree -12, Minute 30, Second 0 this gives (12 + 0.5 + 0) * -1 = -12.5.
                    SetValue(TextProperty, ((Math.Abs(Degree) + (Minute / 60d) + (Second / 3600d)) * (isSouth ? -1 : 1)).ToString());
                    block = false;
                }
            }
        }
        public int Minute
        {
            get { return _Minute; }
            set
            {
                if (_Minute != value)
                {
                    _Minute = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Minute)));
                    block = true;
                    var isSouth = Degree < 0 || (Degree == 0 && south);
                    SetValue(TextProperty, ((Math.Abs(Degree) + (Minute / 60d) + (Second / 3600d)) * (isSouth ? -1 : 1)).ToString());
                    block = false;
                }
            }
        }
        public int Degree
        {
            get { return _Degree; }
            set
            {
                if (_Degree != value)
                {
                    _Degree = value;
                    // A degree of 0 carries no sign, so south is left unchanged and the earlier
                    // sign is kept.
                    if (_Degree != 0) south = _Degree < 0;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Degree)));
                    block = true;
                    var isSouth = Degree < 0 || (Degree == 0 && south);
                    SetValue(TextProperty, ((Math.Abs(Degree) + (Minute / 60d) + (Second / 3600d)) * (isSouth ? -1 : 1)).ToString());
                    block = false;
                }
            }
        }
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public LatLngFormtTextBox()
        {
            InitializeComponent();
            // Setting the data context on each box lets their bindings reach Degree, Minute and
            // Second, which raise PropertyChanged when they change.
            TbDegree.DataContext = this;
            TbMinute.DataContext = this;
            TbSecond.DataContext = this;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var tb = sender as TextBox;
            Key key = e.Key;
            if (key == Key.ImeProcessed)
            {
                // When an IME handles the key, the actual key is reported in ImeProcessedKey.
                key = e.ImeProcessedKey;
            }
            if (key == Key.Right)
            {
                // Right arrow at the end of a box moves to the start of the next box. Marking the
                // key handled stops the box from processing it as well.
                if (tb == TbDegree && tb.CaretIndex >= tb.Text.Length)
                {
                    TbMinute.Focus();
                    TbMinute.CaretIndex = 0;
                    e.Handled = true;
                    return;
                }
                if (tb == TbMinute && tb.CaretIndex >= tb.Text.Length)
                {
                    TbSecond.Focus();
                    TbSecond.CaretIndex = 0;
                    e.Handled = true;
                    return;
                }
            }
            else if (key == Key.Left || key == Key.Back)
            {
                // Left arrow or Backspace at the start of a box moves to the end of the previous
                // box instead of editing.
                if (tb == TbSecond && tb.CaretIndex == 0)
                {
                    TbMinute.Focus();
                    TbMinute.CaretIndex = TbMinute.Text.Length;
                    e.Handled = true;
                    return;
                }
                if (tb == TbMinute && tb.CaretIndex == 0)
                {
                    TbDegree.Focus();
                    TbDegree.CaretIndex = TbDegree.Text.Length;
                    e.Handled = true;
                    return;
                }
            }
            else if (key != Key.Delete && key != Key.Back && key != Key.Decimal && key != Key.Subtract
                && !(key >= Key.D0 && key <= Key.D9) && !(key >= Key.NumPad0 && key <= Key.NumPad9) && key != Key.OemMinus)
            {
                // Any other key that is not a digit, minus, decimal point, Delete or Backspace is
                // swallowed.
                e.Handled = true;
            }
        }

        private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            Border.BorderBrush = new SolidColorBrush(Color.FromRgb(72, 79, 88));
        }

        private void TextBox_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Uses the theme colour resource for the border and opens the on-screen keyboard when
            // a box gets focus.
            Border.BorderBrush = Application.Current.TryFindResource("ThemeColor") as SolidColorBrush;
            TapTipHelper.ShowVirtualKeyBoard();
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Minus and dot pass through. Any other text passes only if it parses as an integer.
            if (!e.Text.Equals("-") && !e.Text.Equals("."))
            {
                int val;
                e.Handled = !int.TryParse(e.Text, out val);
            }
        }
    }
}
