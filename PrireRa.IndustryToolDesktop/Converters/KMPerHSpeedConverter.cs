/*
 * Formats a speed as text with one decimal place in the selected unit, treating the double or
 * float input as kilometres per hour; wrong shapes give an empty string.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class KMPerHSpeedConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Length == 2 && (value[0] is double || value[0] is float) && value[1] is SpeedUnitType)
            {
                switch ((SpeedUnitType)value[1])
                {
                    case SpeedUnitType.Km_h:
                        // string.Format without a provider uses the thread's current culture for
                        // the decimal separator, not the culture argument.
                        if (value[0] is double)
                            return string.Format("{0:F1}", (double)value[0]);
                        else
                            return string.Format("{0:F1}", (float)value[0]);
                    // Dividing by 3.6 turns km/h into m/s: 36 km/h becomes "10.0".
                    case SpeedUnitType.M_s:
                        if (value[0] is double)
                            return string.Format("{0:F1}", (double)value[0] / 3.6);
                        else
                            return string.Format("{0:F1}", (float)value[0] / 3.6);
                    // Converts to m/s, then multiplies by 2.236936 mph per m/s: 36 km/h gives
                    // 22.36936, shown as "22.4".
                    case SpeedUnitType.Mph:
                        if (value[0] is double)
                            return string.Format("{0:F1}", (double)value[0] * 2.236936 / 3.6);
                        else
                            return string.Format("{0:F1}", (float)value[0] * 2.236936 / 3.6);
                    // Any other unit shows the input unchanged, as for km/h.
                    default:
                        if (value[0] is double)
                            return string.Format("{0:F1}", (double)value[0]);
                        else
                            return string.Format("{0:F1}", (float)value[0]);
                }
            }
            return string.Empty;
        }

    }
}
