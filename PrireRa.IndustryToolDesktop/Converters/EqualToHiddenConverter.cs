/*
 * Hides an element when the two bound values are equal and shows it otherwise, including when the
 * binding supplies any other number of values.
 */
using System;
using System.Windows;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class EqualToHiddenConverter : OneWayMultiValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Equals(null, null) is true, and boxed numbers match only by both type and value: 3
            // and 3 hide, but 3 and 3.0 do not.
            if (values.Length == 2 && Equals(values[0], values[1]))
            {
                return Visibility.Hidden;
            }
            else
            {
                return Visibility.Visible;
            }
        }
    }
}
