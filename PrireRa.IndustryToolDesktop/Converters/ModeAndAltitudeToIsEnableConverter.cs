/*
 * Computes a control's enabled state from four bound values: a FlightMode, a float altitude, an
 * InnerMode and an in-air flag. Two independent checks run in sequence, and either can return
 * false. If neither applies, the control is enabled.
 */
using PrireRa.Copters;
using System;
using System.Windows;
using System.Windows.Data;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class ModeAndAltitudeToIsEnableConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length== 4)
            {
                if (values[0] is FlightMode)
                {
                    if((values[1] != null))
                    {
                        if (values[1] is float && values[2] is InnerMode && values[3] is bool)
                        {
                            float copterAltitude = (float)values[1];
                            InnerMode innerMode = (InnerMode)values[2];
                            bool isInAir = (bool)values[3];
                            // default(InnerMode) is the enum's zero value. In that inner mode, a
                            // craft in the air below altitude 8 is disabled whatever its flight
                            // mode, e.g. altitude 5 in air gives false.
                            if (innerMode == default(InnerMode) && copterAltitude < 8 && isInAir)
                            {
                                return false;
                            }
                        }
                    }
                   
                }
            }
            // The second check ignores the inner mode and the in-air flag.
            if (values.Length == 4)
            {
                if (values[0] is FlightMode)
                {
                    FlightMode flightMode = (FlightMode)values[0];
                    if ((values[1] is float))
                    {
                        float copterAltitude = (float)values[1];
                        // For example, LandOnPoint at altitude 3 gives false, while LandOnPoint at
                        // 10 falls through to true.
                        if (flightMode == FlightMode.LandOnPoint && copterAltitude < 8)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one-way only; writing back throws.
            throw new NotSupportedException();
        }
     

      

    }
}
