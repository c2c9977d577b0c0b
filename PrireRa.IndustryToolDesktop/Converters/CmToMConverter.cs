/*
 * Shows a centimetre float as metres and parses edited metres back to centimetres.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class CmToMConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value is float)
            {
                float alt = (float)value;
                // Example: 250 cm gives 2.5, boxed as a double. A non-float value gives int 0.
                return alt / 100d;
            }

            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Parsing uses the current thread culture. Null or unparsable text leaves 0, so the
            // result is 0 cm, returned as a float.
            float.TryParse(value?.ToString(), out float mValue);
            return mValue * 100;
        }
    }
}
