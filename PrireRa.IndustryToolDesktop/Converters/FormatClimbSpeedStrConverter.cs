/*
 * Truncates a double to one decimal place for display, dropping the rest rather than rounding it.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class FormatClimbSpeedStrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Example: 2.37 gives 2.3 and -2.37 gives -2.3. The value must be a boxed double,
            // because any other type, including float, makes the unboxing cast throw
            // InvalidCastException.
            return (double)Math.Truncate((double)value * 10) / 10;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
