/*
 * Shows an element for a non-empty string and hides it for an empty one; the parameter "reverse"
 * swaps the two results.
 */
using System;
using System.Windows;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class StringEmptyToVisibilityConverter : OneWayValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var retVal = parameter?.Equals("reverse");

            if (value is string)
            {
                return retVal != true ? ((string.IsNullOrEmpty(value as string)) ? Visibility.Hidden : Visibility.Visible) :
                                      ((string.IsNullOrEmpty(value as string)) ? Visibility.Visible : Visibility.Hidden);
            }
            else
            {
                // A null value is not a string, so it lands here and shows in normal mode, even
                // though an empty string hides.
                return retVal != true ? Visibility.Visible : Visibility.Hidden;
            }
        }
    }
}
