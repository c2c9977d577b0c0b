/*
 * Spaces out a two-part range written with '-' or '~' for display, so "5~10" becomes " 5 - 10 ".
 */
using System;
using System.Globalization;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class FormatRangeCharsConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            /** 将x-xxx变成 x - xxx */
            var str = value?.ToString();
            if (!string.IsNullOrEmpty(str))
            {
                // Empty pieces are dropped, so "-5" yields one part and is returned unchanged;
                // "1-2-3" yields three parts and is also returned as is.
                var arr = str.Split(new[] { "-", "~" }, StringSplitOptions.RemoveEmptyEntries);

                if (arr.Length == 2)
                {
                    return " " + arr[0] + " - " + arr[1] + " ";
                }
            }

            return str;
        }
    }
}
