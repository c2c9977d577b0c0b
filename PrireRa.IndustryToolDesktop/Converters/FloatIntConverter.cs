/*
 * Converts between a bound float and an int for display and editing.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class FloatIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value is float)
            {
                // The cast truncates toward zero: 3.9 gives 3 and -3.9 gives -3.
                return (int)(float)value;
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value is int)
            {
                return (float)(int)value;
            }
            // Non-int input, such as a long or a string, gives 0f.
            return 0f;
        }
    }
}
