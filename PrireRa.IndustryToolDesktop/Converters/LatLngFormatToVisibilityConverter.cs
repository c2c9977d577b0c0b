/*
 * Shows an element only when the bound value is a LatlngFormatType whose name equals the parameter
 * text; a null parameter or any other value hides it.
 */
using System;
using System.Windows;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class LatLngFormatToVisibilityConverter : OneWayValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is PrireRa.IndustryToolDesktop.ViewModel.LatlngFormatType)
            {
                var curFormatString = ((LatlngFormatType)value).ToString();
                // The comparison is case-sensitive string equality on the enum name.
                return parameter?.ToString() == curFormatString ? Visibility.Visible : Visibility.Hidden;
            }
            return Visibility.Hidden;
        }
    }
}
