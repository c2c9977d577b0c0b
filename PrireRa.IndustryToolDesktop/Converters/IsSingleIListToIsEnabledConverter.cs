/*
 * Disables a control when the bound int is positive and the software is unregistered or on trial.
 * Zero, negative numbers, non-int values and any other registration level leave it enabled.
 */
using System;
using System.Globalization;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.SoftwareRegister.Framework;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class IsSingleIListToIsEnabledConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                return ((int)value) > 0 && (SoftwareRegisterHelper.LevelType == LevelType.UnRegister ||
                                            SoftwareRegisterHelper.LevelType == LevelType.Trial) ? false : true;
            }

            return true;
        }
    }
}
