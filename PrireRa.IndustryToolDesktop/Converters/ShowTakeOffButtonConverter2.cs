/*
 * Decides whether the takeoff button is shown from eight bound values: copter state, flight mode,
 * armed flag, autopilot type, copter model, altitude, ignition state and an ignition status flag.
 * Each value is type-checked by position, and a wrong count or any mismatch hides the button. The
 * button shows only for an unarmed craft below 8 in altitude whose ignition status is true. It
 * must also be in a ready state or mode, be in none of the excluded modes, and have a supported
 * airframe.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class ShowTakeOffButtonConverter2 : OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType,
            object parameter, CultureInfo culture)
        {
            if (value.Length == 8)
            {
                if (value[0] is CopterState)
                {
                    var state = (CopterState)value[0];
                    if (value[1] is FlightMode)
                    {
                        var mode = (FlightMode)value[1];
                        if (value[2] is bool)
                        {
                            var isArmed = (bool)value[2];
                            if (value[3] is ApType)
                            {
                                var apType = (ApType)value[3];
                                if (value[4] is PrireRaCopterType)
                                {
                                    var prireraType = (PrireRaCopterType)value[4];

                                    if (value[5] is float)
                                    {
                                        var alt = (float)value[5];
                                        if (value[6] is IgnitionStateType)
                                        {
                                            var ignitionState = (IgnitionStateType)value[6];
                                            if (value[7] is bool)
                                            {
                                                var ignitionStatus = (bool)value[7];

                                                // A helicopter qualifies only while its ignition
                                                // state is IGNITION_STATE_BEING_OPEN.
                                                bool c = apType == ApType.Helicopter
                                                            && ignitionState == IgnitionStateType.IGNITION_STATE_BEING_OPEN;


                                                // A fixed-wing craft qualifies only as the
                                                // MCT_H16_4G_A model, so other fixed-wing models
                                                // never show the button.
                                                bool d = apType == ApType.FixedWing
                                                    && prireraType == PrireRaCopterType.MCT_H16_4G_A;


                                                // Modes in this list hide the button even when the
                                                // state is -99. FM_ATUO_ALTHOLD is not among them.
                                                bool b = mode == FlightMode.FM_LOITER
                                                    || mode == FlightMode.FM_GUIDED_NO_GPS_REMOTE
                                                    || mode == FlightMode.FM_GUIDED_NO_GPS_READY
                                                    || mode == FlightMode.FM_GUIDED_NO_GPS
                                                    || mode == FlightMode.FM_CIRCLE
                                                    || mode == FlightMode.FM_TRANSITION
                                                    || mode == FlightMode.FM_GUIDED_GSR_REMOTE;



                                                // Readiness requires the raw state -99 or the mode
                                                // FM_ATUO_ALTHOLD. Example: an unarmed QuadRotor in
                                                // FM_ATUO_ALTHOLD at alt 3 with ignition status true
                                                // shows the button. Alt 8, an armed craft, or
                                                // ignition status false hides it. A helicopter in
                                                // the same case also needs the ignition state check
                                                // in c.
                                                return (

                                                          (((short)state == -99 || mode == FlightMode.FM_ATUO_ALTHOLD)
                                                           && (!b && (apType == ApType.QuadRotor || c || d) && !isArmed)
                                                           && alt < 8)
                                                           && (ignitionStatus)
                                                       ) ? Visibility.Visible : Visibility.Hidden;
                                            }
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
