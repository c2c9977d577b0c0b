/*
 * Chooses a text brush for a mission execution state. Both abort states get the RedTextBrush
 * resource, Left gets GreenTextBrush, and any other state or non-state value gets WhiteTextBrush.
 * Each brush is fetched from application resources on first need and cached in a static field
 * shared by all instances.
 */
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class MissionExStateToTextColorConverter : OneWayValueConverter
    {
        /// <summary>
        /// The as-cast leaves a field null when its resource is missing or is not a
        /// SolidColorBrush, so the lookup is repeated on the next call.
        /// </summary>
        private static SolidColorBrush notArrivedBrush;
        private static SolidColorBrush arrivedBrush;
        private static SolidColorBrush abortedBrush;
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is MissionExStateType exState)
            {
                // ArrivingAbort shares the aborted color with Abort.
                if (exState == MissionExStateType.Abort || exState == MissionExStateType.ArrivingAbort)
                {
                    if (abortedBrush == null)
                    {
                        abortedBrush = Application.Current.TryFindResource("RedTextBrush") as SolidColorBrush;
                    }
                    return abortedBrush;
                }
                else if (exState == MissionExStateType.Left)
                {
                    if (arrivedBrush == null)
                    {
                        arrivedBrush = Application.Current.TryFindResource("GreenTextBrush") as SolidColorBrush;
                    }
                    return arrivedBrush;
                }
                else
                {
                    if (notArrivedBrush == null)
                    {
                        notArrivedBrush = Application.Current.TryFindResource("WhiteTextBrush") as SolidColorBrush;
                    }
                    return notArrivedBrush;
                }
            }
            else
            {
                // Values that are not MissionExStateType, including null, get the same white brush
                // as states without a special color.
                if (notArrivedBrush == null)
                {
                    notArrivedBrush = Application.Current.TryFindResource("WhiteTextBrush") as SolidColorBrush;
                }
                return notArrivedBrush;
            }
        }
    }
}
