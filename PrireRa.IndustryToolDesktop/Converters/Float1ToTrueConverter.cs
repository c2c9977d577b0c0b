/*
 * Two-way bridge between a float and a bool: any positive float reads as true, and writing back
 * stores 1 for true and 0 for false.
 */
using System;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class Float1ToTrueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is float)
            {
                float theValue = (float)value;
                // Zero, negative values and NaN all give false, e.g. 0.5 gives true and -1 gives
                // false.
                return theValue > 0;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                bool theValue = (bool)value;
                // A round trip therefore normalizes values, so 0.5 is shown as true and written
                // back as 1.
                return theValue ? 1f : 0f;
            }
            return 0f;
        }
    }
}
