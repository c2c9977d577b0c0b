/*
 * Turns the flight mode in the first of two bound values into a display label, mostly by looking
 * up a resource key through App.LangMgr. Several related modes, such as the remote and ready
 * variants of guided, prelanding and RTL, share one key, so they show the same label. Modes not
 * listed fall back to the enum's own name, and a first value that is not a FlightMode yields an
 * empty string.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class ModeToChineseConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Exactly two values are required, though only the first is read.
            if (value.Length == 2
                && value[0] is FlightMode)
            {
                var mode = (FlightMode)value[0];
                switch (mode)
                {
                    // All guided variants share the FM_GUIDED key. The GSR and NO_GPS families
                    // below follow the same pattern with their own keys.
                    case FlightMode.FM_GUIDED:
                    case FlightMode.FM_GUIDED_REMOTE:
                    case FlightMode.FM_GUIDED_READY:
                        return App.LangMgr.GetResource("FM_GUIDED");
                    case FlightMode.FM_GUIDED_GSR:
                    case FlightMode.FM_GUIDED_GSR_REMOTE:
                    case FlightMode.FM_GUIDED_GSR_READY:
                        return App.LangMgr.GetResource("FM_GUIDED_GSR");
                    case FlightMode.FM_GUIDED_NO_GPS:
                    case FlightMode.FM_GUIDED_NO_GPS_REMOTE:
                    case FlightMode.FM_GUIDED_NO_GPS_READY:
                        return App.LangMgr.GetResource("FM_GUIDED_NO_GPS");
                    case FlightMode.FM_RTL:
                    case FlightMode.FM_RTL_READY:
                        return App.LangMgr.GetResource("FM_RTL");
                    case FlightMode.FM_LAND:
                        return App.LangMgr.GetResource("FM_LAND");
                    case FlightMode.FM_PRELAND:
                    case FlightMode.FM_PRELAND_REMOTE:
                    case FlightMode.FM_PRELAND_READY:
                        return App.LangMgr.GetResource("FM_PRELAND");
                    case FlightMode.FM_STABILIZE:
                        return App.LangMgr.GetResource("FM_STABILIZE");
                    case FlightMode.FM_ATUO_ALTHOLD:
                        return App.LangMgr.GetResource("FM_ATUO_ALTHOLD");
                    case FlightMode.FM_ATTI:
                        return App.LangMgr.GetResource("FM_ATTI");
                    // FM_MISSION_READY and FM_MISSION_REMOTE show the FM_AUTO label, while
                    // FM_MISSION itself has a separate key further down.
                    case FlightMode.FM_AUTO:
                    case FlightMode.FM_MISSION_READY:
                    case FlightMode.FM_MISSION_REMOTE:
                        return App.LangMgr.GetResource("FM_AUTO");
                    case FlightMode.FM_AUTO_TAKEOFF:
                        return App.LangMgr.GetResource("FM_AUTO_TAKEOFF");
                    case FlightMode.FM_TAKEOFF_RUNNING:
                        // This case returns fixed English text instead of a resource lookup, so it
                        // does not change with the language.
                        return "Auto-Taking Off";
                    case FlightMode.FM_TAKEOFF_START_ENGINE:
                        return App.LangMgr.GetResource("FM_TAKEOFF_START_ENGINE");
                    case FlightMode.FM_TAKEOFF_RAPID:
                        // Unlike its neighbours, this key is a phrase rather than the enum member
                        // name.
                        return App.LangMgr.GetResource("Rapid takeoff");
                    case FlightMode.FM_TAKEOFF_VTOL:
                        return App.LangMgr.GetResource("FM_TAKEOFF_VTOL");
                    case FlightMode.FM_TRANSITION:
                        return App.LangMgr.GetResource("FM_TRANSITION");
                    case FlightMode.FM_TRANSITION_READY:
                        return App.LangMgr.GetResource("FM_TRANSITION_READY");
                    case FlightMode.FM_MISSION:
                        return App.LangMgr.GetResource("FM_MISSION");
                    case FlightMode.FM_CIRCLE:
                        return App.LangMgr.GetResource("FM_CIRCLE");
                    case FlightMode.FM_TERRAIN_MISSION:
                        return App.LangMgr.GetResource("FM_TERRAIN_MISSION");
                    default:
                        {
                            // Unlisted modes show the enum member name as it is; FM_LOITER, for
                            // example, appears as that raw identifier.
                            return mode.ToString();
                        }
                }
            }
            return string.Empty;
        }
    }



}
