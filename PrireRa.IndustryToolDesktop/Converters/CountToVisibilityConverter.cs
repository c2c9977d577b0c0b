/*
 * Shows an element when an int count is above zero, or hides it in that case when reversed by the
 * parameter.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class CountToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Reversal happens only when the parameter equals the string "True". A null parameter
            // leaves isReverse null, and a boxed bool true does not match.
            bool? isReverse = parameter?.Equals("True");

            if (value is int)
            {
                var i = (int)value;

                if (isReverse == true) return i > 0 ? Visibility.Collapsed : Visibility.Visible;

                return i > 0 ? Visibility.Visible : Visibility.Collapsed;
            }

            // A non-int value returns boolean false.
            return false;
        }
    }
}
