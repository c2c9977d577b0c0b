/*
 * Inverts a bool into Visibility: true gives Hidden, false gives Visible, and any non-bool value
 * gives Hidden, which keeps the element's layout space instead of collapsing it.
 */
using System;
using System.Globalization;
using System.Windows;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class BooleanToVisibilityInverseConverter2 : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                return ((bool)value) ? Visibility.Hidden : Visibility.Visible;
            }
            return Visibility.Hidden;
        }
    }
}
