/*
 * Shows an element only at one step of a connection sequence: the parameter names the step and the
 * bound integer is the current step.
 */
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class ConnectStepToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter != null)
            {
                // int.Parse throws on a non-numeric parameter and the cast throws if the value is
                // not a boxed int; with parameter "2", value 2 gives Visible.
                int step = int.Parse(parameter.ToString());
                int curStep = (int)value;
                if (step == curStep)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }

            return Visibility.Collapsed;
        }
    }
}
