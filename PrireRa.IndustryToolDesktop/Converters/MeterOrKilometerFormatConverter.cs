/*
 * Shows a distance given in meters as kilometers from 1000 upward and as meters below that,
 * without rounding: 1500 gives "1.5km", 999.9 gives "999.9m", and negative values stay in meters.
 */
using System;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class MeterOrKilometerFormatConverter : OneWayValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed double is formatted; an int, a float or null gives an empty string.
            if (value is double)
            {
                var valueDouble = (double)value;
                if (valueDouble >= 1000)
                {
                    return $"{valueDouble / 1000}km";
                }
                else
                {
                    return $"{valueDouble}m";
                }
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
