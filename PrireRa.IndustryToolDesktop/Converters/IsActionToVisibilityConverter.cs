/*
 * Shows an element only when the bound object implements IShowedOnMapAction. Null and any other
 * type give Hidden, which keeps the element's layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class IsActionToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IShowedOnMapAction)
            {
                return Visibility.Visible;
            }

            return Visibility.Hidden;
        }
    }
}
