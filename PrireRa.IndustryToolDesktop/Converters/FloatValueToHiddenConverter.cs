/*
 * Hides an element when a bound float, as text, equals one of the pipe-separated entries in the
 * string parameter; any other case stays visible.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class FloatValueToHiddenConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is float floatValue)
            {
                if (parameter is string strParameter)
                {
                    var values = strParameter.Split('|');
                    // The match is on exact strings in the current culture's format, so "0"
                    // matches 0f but "0.0" does not.
                    string strValue = floatValue.ToString();
                    return values.Any(x => x == strValue) ? Visibility.Hidden : Visibility.Visible;
                }
            }
            return Visibility.Visible;
        }
    }
}
