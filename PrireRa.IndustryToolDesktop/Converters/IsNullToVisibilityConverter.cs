/*
 * Shows an element only while the bound value is null and hides it otherwise. Hidden still
 * reserves the element's layout space, unlike Collapsed.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class IsNullToVisibilityConverter1 : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Hidden;
            }
        }
    }
}
