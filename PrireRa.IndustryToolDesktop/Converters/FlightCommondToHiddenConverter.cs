/*
 * Collapses an element when the bound FlightCommand's name is one of the '|'-separated names in
 * the string parameter; any other value or parameter leaves it Visible.
 */
using System;
using System.Linq;
using System.Windows;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class FlightCommondToHiddenConverter : OneWayValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is FlightCommand && parameter is string)
            {
                var fc = (FlightCommand)value;
                var fcList = parameter.ToString().Split('|');
                var commStr = fc.ToString();
                // Matching is exact and case-sensitive on the enum's ToString(), so the parameter
                // "A|B" collapses only for members named A or B.
                return fcList.Any(x => x == commStr) ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                return Visibility.Visible;
            }
        }
    }
}
