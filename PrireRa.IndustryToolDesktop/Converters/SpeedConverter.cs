/*
 * Formats a bound speed in meters per second as text in the bound SpeedUnitType, using a fixed
 * factor per unit: 3.6 for Km_h, 2.236936 for Mph and 1 for M_s.
 */
using System;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class SpeedConverter : OneWayMultiValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // 内部传入的值均为m/s
            if (value.Length == 2 && value[0] is float && value[1] is SpeedUnitType)
            {
                var unitType = (SpeedUnitType)value[1];
                var vale1Str = parameter?.ToString();
                switch (unitType)
                {
                    case SpeedUnitType.Km_h:
                        // With the "reverse" parameter each factor is one hundredth of the normal
                        // one, so the input is scaled down by 100 first: 500 with Km_h gives 500 *
                        // 0.036 = 18.
                        if (vale1Str == "reverse")
                        {
                            return $"{(float)value[0] * 0.036}";
                        }
                        else
                        {
                            return $"{(float)value[0] * 3.6}";
                        }


                    case SpeedUnitType.M_s:
                        if (vale1Str == "reverse")
                        {

                            return $"{(float)value[0] * 0.01}";

                        }
                        else
                        {
                            return $"{(float)value[0]}";

                        }


                    case SpeedUnitType.Mph:
                        if (vale1Str == "reverse")
                        {
                            return $"{((float)value[0] * 0.02236936)}";

                        }
                        else
                        {
                            return $"{((float)value[0] * 2.236936)}";

                        }

                    // A unit not listed above falls through to the unscaled value.
                    default:
                        break;
                }
                return $"{(float)value[0]}";
            }

            // Anything other than exactly a float and a SpeedUnitType, such as a boxed double
            // speed, gives an empty string.
            return string.Empty;
        }
    }
}
