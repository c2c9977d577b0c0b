/*
 * Turns eight bound values into one localized LED status text. The flight flag picks which group
 * of three floats is checked: slots 2 to 4 before flight, slots 5 to 7 in flight. Slot 1 is
 * type-checked but never read. Three fixed patterns map to IT0175 through IT0177. Any other
 * pattern, bad input or failed lookup gives an empty string.
 */
using System;
using System.Globalization;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class LedStatusToStringConverter2 : OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // All eight slots must be present with exactly these types; for example, a double or
            // int in a float slot fails the check and gives empty text.
            if (value.Length == 8 && value[0] is bool
                && value[1] is float && value[2] is float && value[3] is float && value[4] is float 
                && value[5] is float && value[6] is float && value[7] is float)
            {
                try
                {

                    var isFly = (bool)value[0]; //是否飞行

                    var app = (float)value[2]; //左前灯状态
                    var arm = (float)value[3];
                    var asf = (float)value[4];

                    var rpp = (float)value[5]; //右前灯状态
                    var rpm = (float)value[6];
                    var rpn = (float)value[7];

                    if (!isFly) //飞行前
                    {
                        // Exact float comparisons in order: 0,0,0, then 1,0,1, then 1,1,1. For
                        // example, 1,0,1 gives IT0176, while 0,1,0 or 0.5,0,0 match nothing.
                        if (app == 0 && arm == 0 && asf == 0)
                        {
                            return App.LangMgr.GetResource("IT0175");
                        }
                        else if (app == 1 && arm == 0 && asf == 1)
                        {
                            return App.LangMgr.GetResource("IT0176");
                        }
                        else if (app == 1 && arm == 1 && asf == 1)
                        {
                            return App.LangMgr.GetResource("IT0177");
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        // Uses the same three patterns as before flight but reads the second
                        // group, so the first group is ignored while flying.
                        if (rpp == 0 && rpm == 0 && rpn == 0)
                        {
                            return App.LangMgr.GetResource("IT0175");
                        }
                        else if (rpp == 1 && rpm == 0 && rpn == 1)
                        {
                            return App.LangMgr.GetResource("IT0176");
                        }
                        else if (rpp == 1 && rpm == 1 && rpn == 1)
                        {
                            return App.LangMgr.GetResource("IT0177");
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            return string.Empty;
        }
    }
}
