/*
 * Shows only the part of a connection parameter before its first '|', so "a|b|c" displays "a". A
 * value with no '|' is shown whole.
 */
using System;
using System.Globalization;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ConnectParamToShowConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 如果参数为空，备用显示为空
            if (value == null)
            {
                return string.Empty;
            }
            return ((string)value).Split('|')[0];
        }
    }
}
