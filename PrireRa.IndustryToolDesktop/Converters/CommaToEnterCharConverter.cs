/*
 * Turns a bound value's text into multi-line text by replacing each semicolon with a CRLF line
 * break.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class CommaToEnterCharConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var str = value?.ToString();
            if (!string.IsNullOrEmpty(str))
            {
                return str.Replace(";", "\r\n");
            }
            // Null input and empty text both yield null, not an empty string.
            return null;
        }
    }
}
