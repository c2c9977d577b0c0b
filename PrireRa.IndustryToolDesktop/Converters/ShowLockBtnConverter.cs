/*
 * Decides whether the lock button is shown from seven bound values: copter state, an armed flag,
 * arm state, autopilot type, flight mode, altitude and engine status. Each value is type-checked
 * in order, and any mismatch or a count other than seven hides the button. It shows when one of
 * two engine and mode combinations holds and the craft counts as armed. Fixed-wing craft must also
 * pass a low-altitude VTOL takeoff check.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ShowLockBtnConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (values.Length == 7)
            {
                if (values[0] is CopterState)
                {
                    var state = (CopterState)values[0];

                    if (values[1] is bool)
                    {
                        var isArmed = (bool)values[1];

                        if (values[2] is ArmStateType)
                        {
                            var armstate = (ArmStateType)values[2];

                            if (values[3] is ApType)
                            {
                                var aptype = (ApType)values[3];

                                if (values[4] is FlightMode)
                                {
                                    var mode = (FlightMode)values[4];
                                    if (values[5] is float)
                                    {
                                        var alt = (float)values[5];
                                        if (values[6] is bool)
                                        {
                                            var engineStatus = (bool)values[6];
                                            // With the engine off, this holds when the state's raw
                                            // short value is -99 or the mode is FM_GUIDED.
                                            bool a = !engineStatus && ((short)state == -99 || mode == FlightMode.FM_GUIDED);
                                            // With the engine on, only FM_ATUO_ALTHOLD qualifies.
                                            bool b = engineStatus && (mode == FlightMode.FM_ATUO_ALTHOLD);
                                            // The craft counts as armed when the arm state is not
                                            // DISARMED or the flag is set. Example: a fixed-wing
                                            // craft in FM_TAKEOFF_VTOL at alt 1.5, with the engine
                                            // off and state -99, shows the button, but at alt 2 it
                                            // is hidden. Non-fixed-wing types skip the altitude
                                            // check.
                                            return (a || b) && (armstate != ArmStateType.DISARMED
                                                           || isArmed)
                                                          && (aptype != ApType.FixedWing || (mode == FlightMode.FM_TAKEOFF_VTOL && alt < 2))
                                      ? Visibility.Visible : Visibility.Hidden;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return Visibility.Hidden;
        }
    }
}
