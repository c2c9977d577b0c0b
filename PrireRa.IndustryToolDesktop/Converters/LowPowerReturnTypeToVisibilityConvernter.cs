/*
 * Shows an element only when the bound value is an FS_POWER_RTL_Type whose name equals the
 * parameter text; a null parameter, any other member or any other type returns Hidden.
 */
using System;
using System.Windows;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class LowPowerReturnTypeToVisibilityConvernter : OneWayValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is FS_POWER_RTL_Type)
            {
                var valueString = value.ToString();
                if (parameter?.ToString() == valueString)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Hidden;
        }
    }
}
