/*
 * Enables a control unless a bound double lies within 0.0001 of zero; a non-double value also
 * enables it, and converting back always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class IsLatitudeToEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, 0.00005 disables the control and 0.001 enables it.
            if (value is double d && Math.Abs(d - 0) < 0.0001)
            {
                return false;
            }
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException("不应该反向赋值到该属性上!");
        }
    }
}
