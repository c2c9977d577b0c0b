/*
 * Gives a stroke thickness as an int: when the value is true and the parameter parses as an
 * integer, that integer is returned, so "2" gives 2.
 */
using System;
using System.Globalization;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class BooleanToStokeThicknessConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && (bool)value && parameter is string)
            {
                int ret;
                if (int.TryParse(parameter as string, out ret))
                    return ret;
            }
            // False, a non-bool value, a non-string parameter or an unparseable parameter such as
            // "abc" all give 0.
            return 0;
        }
    }
}
