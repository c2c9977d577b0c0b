/*
 * Converts the first of two bound values, a float code, into a positioning-type label. Codes 1, 2
 * and 3 each look up a localized resource. Codes 0, 4, 5 and 6, any other number, a non-float
 * value or a different value count all give an empty string.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class P1OfSetHeadToTextConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Length == 2)
            {
                if (value[0] is float gtype)
                {
                    // The float cases compare exact values, so a code such as 1.5f matches none
                    // and ends at the empty string.
                    switch (gtype)
                    {
                        case 0f:
                            return string.Empty;
                        case 1f:
                            return App.LangMgr.GetResource("半米级DGPS");
                        case 2f:
                            return App.LangMgr.GetResource("厘米级RTK");
                        case 3f:
                            return App.LangMgr.GetResource("一级GPS");
                        case 4f:
                            return string.Empty;
                        case 5f:
                            return string.Empty;
                        case 6f:
                            return string.Empty;
                    }
                }
            }
            return string.Empty;
        }
    }
}
