/*
 * Turns low-power settings into localized text like the disconnect converter: on the ground the
 * first value selects a key, in the air the second selects one of eight reason keys. Inputs are
 * float, float, a string or null that is not read, and bool; anything else, or a failing lookup,
 * yields an empty string.
 */
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class LowPowerToStringConverter : Views.OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Length == 4 && value[0] is float && value[1] is float &&
                (value[2] == null || value[2] is string) &&
                value[3] is bool)
            {
                float powerOp = (float)value[0];
                float powerRsn = (float)value[1];
                bool isInAir = (bool)value[3];

                try
                {
                    if (!isInAir)
                    {
                        // Only zero is tested; any non-zero value, fractions included, takes the
                        // second key. Both keys match the disconnect converter's first two
                        // on-ground keys.
                        if (powerOp == 0)
                        {
                            return App.LangMgr.GetResource("str30029");
                        }
                        else 
                        {
                            return App.LangMgr.GetResource("str30030");
                        }
                    }
                    else if (powerRsn == (int)powerRsn)
                    {
                        switch ((int)powerRsn)
                        {
                            case 0: return App.LangMgr.GetResource("str30020");
                            case 1: return App.LangMgr.GetResource("str30021");
                            case 2: return App.LangMgr.GetResource("str30022");
                            case 3: return App.LangMgr.GetResource("str30023");
                            case 4: return App.LangMgr.GetResource("str30024");
                            case 5: return App.LangMgr.GetResource("str30025");
                            case 6: return App.LangMgr.GetResource("str30026");
                            case 7: return App.LangMgr.GetResource("str30027");
                            default:
                                break;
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
