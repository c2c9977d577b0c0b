/*
 * Two converters turn a mission execution state into a Visibility. The first hides only Abort, and
 * a "Reverse" parameter swaps Visible and Hidden. The second shows NotArrived, Arriving, Arrived
 * and Left, and hides both abort states and any other member. Both unbox the value directly, so
 * null or a value of another type throws instead of falling back.
 */
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class MissionExStateToVisibilityConverter2 : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var exState = (MissionExStateType)value;
            // Starts as visible, so any member the switch does not list stays visible.
            bool isVisible = true;
            switch(exState)
            {
                case MissionExStateType.NotArrived:
                    isVisible = true;
                    break;
                case MissionExStateType.Arriving:
                    isVisible = true;
                    break;
                case MissionExStateType.Arrived:
                    isVisible = true;
                    break;
                case MissionExStateType.Left:
                    isVisible = true;
                    break;
                case MissionExStateType.Abort:
                    isVisible = false;
                    break;
                case MissionExStateType.ArrivingAbort:
                    isVisible = true;
                    break;
            }
            // The parameter is compared through ToString, so any object whose text is exactly
            // "Reverse" inverts the result, while a null parameter keeps the normal mapping.
            if ((parameter?.ToString() == "Reverse"))
            {
                return isVisible ? Visibility.Hidden : Visibility.Visible; ;
            }
            else
            {
                return isVisible ? Visibility.Visible : Visibility.Hidden; ;
            }
        }
    }

    public class MissionExStateToVisibilityConverter1 : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var exState = (MissionExStateType)value;
            switch (exState)
            {
                case MissionExStateType.NotArrived:
                case MissionExStateType.Arriving:
                case MissionExStateType.Arrived:
                case MissionExStateType.Left:
                    return Visibility.Visible;
                case MissionExStateType.Abort:
                // Unlike the converter above, ArrivingAbort is hidden here.
                case MissionExStateType.ArrivingAbort:
                    return Visibility.Hidden;
                default:
                    return Visibility.Hidden;
            }
        }
    }
}
