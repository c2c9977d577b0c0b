/*
 * Generic enum-name visibility check. The value must be of type T, and its ToString must equal one
 * of the '|'-separated names in a string parameter to give Visible. Every other case gives Hidden,
 * which keeps the element's layout space.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class EnumToVisibilityConverterBase<T> : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is T && parameter is string)
            {
                var enumType = (T)value;
                var paramStr = parameter.ToString();
                var commStr = enumType.ToString();

                if (paramStr.Split('|').Any(x => x == commStr))
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Hidden;
        }
    }
}
