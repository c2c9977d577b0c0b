/*
 * Computes a boolean from three bound values: a FlightMode, an InnerMode and an in-air flag. A
 * location-interrupt inner mode yields true. Taking, Landing, User, ObsLanding, ObsTaking, Auto
 * and Follow pass the in-air flag through. Hover does so only in Net or Safe inner mode. Every
 * other mode, or a wrong count or type of value, yields false.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;
using System;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class CopterStateAndInnerStateToBooleanConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value.Length == 3)
            {
                if (value[0] is FlightMode)
                {
                    FlightMode flightMode = (FlightMode)value[0];
                    if (value[1] is InnerMode)
                    {
                        InnerMode innerMode = (InnerMode)value[1];
                        if (value[2] is bool)
                        {
                            bool IsInAir= (bool)value[2];
                            // This check runs before the mode switch, so it returns true even when
                            // the in-air flag is false.
                            if (innerMode == InnerMode.LoactionInterrupt)
                            {
                                return true;
                            }
                            switch (flightMode)
                            {
                                case FlightMode.Taking:
                                case FlightMode.Landing:
                                case FlightMode.User:
                                case FlightMode.ObsLanding:
                                case FlightMode.ObsTaking:
                                case FlightMode.Auto:
                                case FlightMode.Follow:
                                // Because of the when guard, Hover in any other inner mode falls
                                // to default and returns false. For example, Hover with Safe while
                                // in air gives true.
                                case FlightMode.Hover when innerMode == InnerMode.Net || innerMode == InnerMode.Safe:
                                    return IsInAir;
                                default:
                                    break;
                            }
                        }
                    }
                }

            }
            // Reached for unlisted modes, the Hover case without Net or Safe, and any malformed
            // input.
            return false;
        }
    }
}
