/*
 * Chooses between two bound objects using a bool: values[1] when the flag is true, values[2] when
 * it is false, and null unless there are exactly three values with a bool first.
 */
using System;
using System.Globalization;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class BooleanToObjectConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 3 && values[0] is bool)
            {
                var flag = (bool)values[0];
                if (!flag)
                {
                    return values[2];
                }
                return values[1];
            }
            return null;
        }
    }
}
