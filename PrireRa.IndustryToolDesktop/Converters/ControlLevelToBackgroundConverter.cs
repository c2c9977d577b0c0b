/*
 * Picks a background brush from an old and a new control level plus two strings, a location and a
 * property key. The Idle level always gives green. A drop in level gives red. An unchanged level
 * gives no brush when the location is "Initialtilze" or matches the key, ignoring case, and red
 * otherwise. A rise gives yellow. The brushes are created on first use and cached in static
 * fields, so every instance of this converter returns the same brush objects.
 */
using System;
using PrireRa.Copter.ClientSdk.Model;
using System.Globalization;
using System.Windows.Media;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class ControlLevelToBackgroundConverter : OneWayMultiValueConverter
    {
        /// <summary>
        /// Static and created lazily on first use, so the brush is shared by all instances and
        /// reused on later conversions instead of being rebuilt.
        /// </summary>
        private static Brush _notControlBrRed;

        private static Brush _allowControlBrYellow;

        private static Brush _allowControlBrGreen;

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // All four values must have the expected types; any null or unset binding returns
            // null, which leaves the element without a background.
            if (4 == values.Length && values[0] is int && values[1] is int && values[2] is string && values[3] is string)
            {
                int origin = (int)values[0];
                int newValue = (int)values[1];
                string location = values[2] as string;
                string propertyKey = values[3] as string;

                // Difference between the new and the original level, e.g. origin 3 and newValue 1
                // gives -2, which selects red.
                int chaju = newValue - origin;
                // Idle is checked before the difference, so it gives green even when the level has
                // dropped.
                if (newValue == (int)OperationLevel.Idle)
                {
                    _allowControlBrGreen = _allowControlBrGreen ?? new SolidColorBrush(Color.FromRgb(0x41, 0xBC, 0x6A));
                    return _allowControlBrGreen;
                }
                else if (chaju < 0)
                {
                    _notControlBrRed = _notControlBrRed ?? new SolidColorBrush(Color.FromRgb(0xDB, 0x29, 0x1B));
                    return _notControlBrRed;
                }
                else if (chaju == 0)
                {
                    //没变化
                    if (location == "Initialtilze" || location?.ToUpper() == propertyKey?.ToUpper())
                    {
                        // No brush is returned when nothing changed and this element is at its own
                        // location, so it keeps its default background.
                        return null;
                    }
                    else
                    {
                        // Same colour and cache as the drop case, so an unchanged level shown at
                        // another location looks like a lost level.
                        _notControlBrRed = _notControlBrRed ?? new SolidColorBrush(Color.FromRgb(0xDB, 0x29, 0x1b));
                        return _notControlBrRed;
                    }
                }
                else
                {
                    //等级升高
                    _allowControlBrYellow = _allowControlBrYellow ?? new SolidColorBrush(Color.FromRgb(0xFF, 0x97, 0x00));
                    return _allowControlBrYellow;
                }
            }
            return null;
        }
    }
}
