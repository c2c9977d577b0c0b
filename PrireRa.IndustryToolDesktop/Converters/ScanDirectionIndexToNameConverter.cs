/*
 * Builds a localized scan-face label from the first of two bound values when it is an int;
 * anything else gives an empty string.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ScanDirectionIndexToNameConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value.Length == 2)
            {
                var index = value[0];
                if (index is int)
                {
                    int currentScanIndex = (int)index;
                    // The index is formatted into the key, so each index forms its own key, e.g. 2
                    // appends "2" to the key text.
                    return App.LangMgr.GetResource(string.Format("扫描面{0}", currentScanIndex));
                }
            }
            return string.Empty;
        }
    }
}
