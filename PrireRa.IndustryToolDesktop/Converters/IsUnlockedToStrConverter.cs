/*
 * Picks between two localized texts from the first bound bool: IT0074 for true and IT0073 for
 * false. The second value is only counted, never read, and bad input falls back to IT0073.
 */
using System;
using System.Globalization;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class IsUnlockedToStrConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Length == 2 && value[0] is bool)
            {
                return ((bool)value[0]) ? App.LangMgr.GetResource("IT0074") : App.LangMgr.GetResource("IT0073");
            }

            return App.LangMgr.GetResource("IT0073");
        }
    }
}
