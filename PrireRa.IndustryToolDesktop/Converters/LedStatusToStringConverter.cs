/*
 * Turns an LED status value into localized text; 0, 1 and 2 each have a key, and any other value,
 * a wrong type or a failed lookup gives an empty string.
 */
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class LedStatusToStringConverter : Views.OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Length == 2 && value[0] is float &&
                (value[1] == null || value[1] is string))
            {
                try
                {
                    float ledVal = (float)value[0];
                    // Comparison is exact on the float, so 1.5 or 0.999 matches nothing.
                    if (ledVal == 0)
                        return App.LangMgr.GetResource("str30009");
                    else if (ledVal == 1)
                        return App.LangMgr.GetResource("str30011"); 
                    else if (ledVal == 2)
                        return App.LangMgr.GetResource("str30012");

                    return string.Empty;
                }
                catch { }
            }
            return string.Empty;
        }

    }
}
