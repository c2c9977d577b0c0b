/*
 * Turns a float distance into a visibility for a warning text: the text shows below 10, and is
 * collapsed at 10 or more or when the value is not a float.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    /// <summary>
    /// 显示提示文字转换显示器，距离超过10米时隐藏提示
    /// </summary>
    class AlitudeWarningToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A boxed double or int fails this test, so only float bindings can ever show the
            // text.
            if (value is float)
            {
                return (float)value >= 10.0f ? Visibility.Collapsed : Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
