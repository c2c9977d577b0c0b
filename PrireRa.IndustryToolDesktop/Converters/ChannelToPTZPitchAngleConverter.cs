/*
 * Maps a channel value to a pitch angle and back, with 1500 mapping to 0 and about 4.444 channel
 * units per degree.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class ChannelToPTZPitchAngleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Starting at 1500 means an input of unsupported type yields angle 0.
            float angle = 1500;
            if (value is ushort)
            {
                angle = (ushort)value;
            }
            else if (value is int)
            {
                angle = (int)value;
            }
            else if (value is float)
            {
                angle = (float)value;
            }

            // Example: 1900 gives (1500 - 1900) / 4.444 = -90, and 1100 gives 90. The result is a
            // boxed float.
            return (1500 - angle) / 4.4444444444f;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            double angle = 0;
            if (value is float)
            {
                angle = (float)value;
            }
            else if (value is double)
            {
                angle = (double)value;
            }

            // This is the inverse of Convert: -90 gives 1500 + 400 = 1900. Input other than float
            // or double counts as 0, giving 1500. The result is a boxed double.
            return 1500 - 4.44444465637207 * angle;
        }
    }
}
