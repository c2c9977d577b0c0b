/*
 * Shows an element only when the bound value implements ICopter; null or any other value returns
 * Hidden, which keeps the element's layout space.
 */
using System;
using System.Windows;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class IsICopterToVisibilityConverter : OneWayValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ICopter)
            {
                return Visibility.Visible;
            }

            return Visibility.Hidden;
        }
    }
}
