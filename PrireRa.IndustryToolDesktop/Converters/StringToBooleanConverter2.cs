/*
 * Reports whether a bound string is non-empty, or whether it is empty when the parameter is "Not";
 * non-string values, including null, always yield true.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class StringToBooleanConverter2 : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // A null parameter leaves isNot null, which counts as not inverted.
            bool? isNot = parameter?.Equals("Not");
            if (value is string strValue)
            {
                if (isNot == true)
                {
                    return string.IsNullOrEmpty(strValue);
                }
                else
                {
                    return !string.IsNullOrEmpty(strValue);
                }
            }
            return true;
        }
    }
}
