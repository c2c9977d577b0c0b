/*
 * Looks up a localized string through App.LangMgr, using the first bound value as the resource
 * key.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ResourceKeyToStringConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Exactly two values are required, but the second is only counted and never read.
            if (values.Length == 2
                && values[0] is string)
            {
                return App.LangMgr.GetResource(values[0] as string);
            }
            return string.Empty;
        }
    }
}
