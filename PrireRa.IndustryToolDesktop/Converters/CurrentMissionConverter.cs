/*
 * Picks the mission at a bound index from a bound mission collection, clamping indexes past the
 * end to the last mission.
 */
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.IndustryToolDesktop.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class CurrentMissionConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2 && values[0] is ICollection<MissionEx> && values[1] is int)
            {
                var missions = (ICollection<MissionEx>)values[0];
                var selectedIndex = (int)values[1];

                // A negative index, an empty collection or mismatched inputs all give null,
                // meaning no current mission.
                if (selectedIndex < 0 || missions.Count == 0)
                {
                    return null;
                }

                // With three missions, index 5 returns the third mission instead of throwing.
                if (selectedIndex >= missions.Count)
                {
                    return missions.LastOrDefault();
                }
                else
                {
                    return missions.ElementAt(selectedIndex);
                }
            }

            return null;
        }
    }
}
