/*
 * Returns one of two bound values as a string, chosen by an int index: index 1 picks values[2] and
 * any other index picks values[1].
 */
using System;
using System.Windows;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class GPSValueToStringByIndexConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] is int)
            {
                var index = (int)values[0];
                // Both candidates must be non-null and set, even though only one is returned;
                // otherwise the result is null.
                if (values[1] != null && values[1] != DependencyProperty.UnsetValue && values[2] != null && values[2] != DependencyProperty.UnsetValue)
                {
                    if (index == 1)
                    {
                        // Only index 1 selects this value; 0, 2 or a negative index all fall to
                        // values[1].
                        return values[2].ToString();
                    }
                    else
                    {
                        return values[1].ToString();
                    }
                }
            }
            return null;
        }

    }
}
