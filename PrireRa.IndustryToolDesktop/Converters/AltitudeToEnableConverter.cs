/*
 * Maps a float binding value to a boolean: true only when the value is strictly greater than 15,
 * and false otherwise, including for non-float input; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class AltitudeToEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is float)
            {
                float altitude = (float)value;
                // The comparison is strict, so 15 gives false and 15.5 gives true.
                if (altitude > 15)
                {
                    return true;
                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
