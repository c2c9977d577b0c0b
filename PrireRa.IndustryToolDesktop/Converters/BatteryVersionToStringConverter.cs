/*
 * Formats a packed battery integer for display, choosing the layout by copter type. It expects two
 * bound values: the integer and a PrireRaCopterType. One group of types gets a voltage plus a
 * letter, and CP030 gets a hex-based "xSyP" string. Any other type, a zero value, or a missing or
 * wrongly typed value yields "--".
 */
using PrireRa.Copters;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class BatteryVersionToStringConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length == 2)
            {
                if (values[0] is int)
                {
                    int BatteryWorkTime = (int)values[0];
                    // Zero is treated as "no data" and falls through to "--".
                    if (BatteryWorkTime != 0)
                    {
                        if (values[1] is PrireRaCopterType)
                        {
                            PrireRaCopterType copterType = (PrireRaCopterType)values[1]; 
                            if (copterType == PrireRaCopterType.PrireRaCopterTypeCP04P||
                            copterType == PrireRaCopterType.PrireRaCopterTypeCP0420||
                            copterType == PrireRaCopterType.PrireRaCopterTypeEH184||
                            copterType == PrireRaCopterType.PrireRaCopterTypeEH184P||
                            copterType == PrireRaCopterType.PrireRaCopterTypeCP015A||
                            copterType == PrireRaCopterType.PrireRaCopterTypeEH216_S)
                            {
                                // BitConverter.GetBytes uses the machine's byte order; on a
                                // little-endian machine, index 0 is the lowest byte.
                                byte[] cacheArray = BitConverter.GetBytes(BatteryWorkTime);
                                if (cacheArray != null)
                                {
                                    // Worked example: 0x7441 gives byte 1 = 0x74 = 116, so 11.6,
                                    // and byte 0 = 0x41 = 'A', so the result is "11.6VA".
                                    float vision = cacheArray[1]/10f;
                                    char batteryTyoe = (char)cacheArray[0];
                                    return string.Format("{0:f1}V",vision)+batteryTyoe;
                                }
                            }
                            else if(copterType == PrireRaCopterType.PrireRaCopterTypeCP030)
                            {
                                // The value must have at least two hex digits (16 or more); only
                                // the first two digits are used, e.g. 0x64 gives "64" and then
                                // "6S4P", and 0x123 gives "1S2P".
                                string stringValue = System.Convert.ToString(BatteryWorkTime, 16).ToUpper();
                                return stringValue.Substring(0,1) + "S" + stringValue.Substring(1,1) + "P";
                            }

                        }
                    }
                }
            }
            return "--";
        }

        
    }
}
