/*
 * Reports whether a bound text is missing, treating null and the empty string alike. Passing
 * "Reverse" as the parameter inverts the result. Only one-way binding works, since ConvertBack
 * throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class IsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var isNotVail = value == null || (string)value == string.Empty;
            if (parameter?.Equals("Reverse") == true)
                return !isNotVail;
            else
                return isNotVail;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException();
        }
    }
}
