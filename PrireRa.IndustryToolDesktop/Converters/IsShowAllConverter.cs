/*
 * Compares two doubles and hides the element when the second exceeds the first by more than 124;
 * otherwise it is Visible, and non-double input gives Hidden.
 */
using System;
using System.Windows;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class IsShowAllConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length == 2 && values[0] is double
                                    && values[1] is double)
            {
                double value = (double)values[0];
                double value01 = (double)values[1];
                // E.g. 10 and 134 differ by exactly 124, which stays Visible, while 10 and 135
                // differ by 125, which gives Hidden.
                return value01 - value > 124 ? Visibility.Hidden : Visibility.Visible;
            }
            return Visibility.Hidden;
        }
    }
}
