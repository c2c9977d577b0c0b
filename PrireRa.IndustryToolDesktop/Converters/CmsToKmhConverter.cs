/*
 * Shows a speed in cm/s as km/h and parses edited km/h back to cm/s.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class CmsToKmhConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value is float)
            {
                float speedCms = (float)value;
                // Dividing by 100 gives m/s, and multiplying by 3.6 gives km/h. Example: 1000 cm/s
                // gives 36 km/h, as a double.
                return speedCms / 100.0f * 3.6;
            }

            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Null or unparsable text yields 0. Example: 36 km/h gives 36 / 3.6 * 100 = 1000 cm/s,
            // returned as a double.
            float.TryParse(value?.ToString(), out float speedKmh);
            double speedCms = speedKmh / 3.6 * 100;
            return speedCms;
        }
    }
}
