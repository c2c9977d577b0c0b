/*
 * Shortens text longer than five characters to "..." plus its last five, so "ABCDEFG" gives
 * "...CDEFG"; shorter text is returned unchanged and null stays null.
 */
using System;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class StringSubToShortConverter : OneWayValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var valueString = value?.ToString();
            if (!string.IsNullOrEmpty(valueString) && valueString.Length > 5)
            {
                return $"...{valueString.Substring(valueString.Length - 5, 5)}";
            }
            return valueString;
        }

    }
}
