/*
 * Picks which of two bound tip objects to show from an old and a new control level. The Idle level
 * shows nothing. A drop shows the down object and a rise shows the up object. An unchanged level
 * shows the up object only when location equals property, using a case-sensitive comparison, and
 * the down object otherwise. Invalid input returns null.
 */
using System;
using PrireRa.Copter.ClientSdk.Model;
using System.Globalization;
using System.Windows.Controls.Primitives;

using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class ControlLevelToTipObjectConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {

            // Both tip objects must be non-null; if either is missing, null is returned even when
            // the levels are valid.
            if (6 == values.Length && values[0] is int && values[1] is int && values[2] is string && values[3] is string &&
                values[4] != null && values[5] != null)
            {
                int origin = (int)values[0];
                int newValue = (int)values[1];
                string location = values[2] as string;
                string property = values[3] as string;
                object upObject = values[4];
                object downObject = values[5];

                // E.g. origin 2 and newValue 2 gives 0, so the choice between tips rests on the
                // location check.
                int chaju = newValue - origin;
                if (newValue == (int)OperationLevel.Idle)
                {
                    // Idle is tested before the difference, so it hides the tip whatever the old
                    // level was.
                    return null;
                }
                else if (chaju < 0)
                {
                    //等级降低
                    return downObject;
                }
                else if (chaju == 0)
                {
                    //没变化
                    if (location == property)
                    {
                        //显示
                        return upObject;
                    }
                    else
                    {
                        //不显示
                        return downObject;
                    }
                }
                else
                {
                    //等级升高
                    return upObject;
                }
            }
            return null;
        }
    }
}
