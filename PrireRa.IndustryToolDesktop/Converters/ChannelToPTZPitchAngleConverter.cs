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
            float angle = 1500;
            if (value is ushort)
            {
                ushort num = (ushort)value;
                angle = num;
            }
            else if (value is int)
            {
                int num = (int)value;
                angle = num;
            }
            else if (value is float)
            {
                float num = (float)value;
                angle = num;
            }

            return (1500 - angle) / 4.4444444444f;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            double angle = 0;
            if (value is float)
            {
                float num = (float)value;
                angle = num;
            }
            else if (value is double)
            {
                double num = (double)value;
                angle = num;
            }

            return 1500 - 4.44444465637207 * angle;
        }
    }
}
