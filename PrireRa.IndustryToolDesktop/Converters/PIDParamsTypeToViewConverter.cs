/*
 * Picks the editor view for a PID parameter set from its runtime type. OldPIDParams and
 * NewPIDParams each get a new matching view instance. Any other value, including null, gives null.
 */
using System;
using System.Globalization;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class PIDParamsTypeToViewConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is OldPIDParams)
            {
                return new OldPIDParamsView4Ex();
            }
            else if (value is NewPIDParams)
            {
                return new NewPIDParamsView4Ex();
            }
            else
            {
                return null;
            }
        }
    }
}
