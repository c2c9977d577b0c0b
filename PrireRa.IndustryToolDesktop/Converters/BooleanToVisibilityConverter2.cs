/*
 * Maps a bool to Visibility. False, null and any non-bool input all give Hidden rather than
 * Collapsed, so the element keeps its layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    // Convert from bool to Visibility
    public class BooleanToVisibilityConverter2 : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value is bool)
            {
                return ((bool)value) ? Visibility.Visible : Visibility.Hidden;
            }
            return Visibility.Hidden;
        }
    }
}
