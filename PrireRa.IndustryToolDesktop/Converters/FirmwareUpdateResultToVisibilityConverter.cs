/*
 * Shows an element when the firmware update result's enum name equals any '|'-separated entry of
 * the parameter. Unlike the string-only checks, this accepts any non-null parameter and reads it
 * through ToString. A null parameter, another value type or no match gives Hidden.
 */
using System;
using System.Globalization;
using System.Windows;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.UserToolkit.Lib;

namespace PrireRa.IndustryToolDesktop.Converters
{
    internal class FirmwareUpdateResultToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is FirmwareUpdateResult && parameter != null)
            {
                string result = ((FirmwareUpdateResult)value).ToString();
                var rrr = parameter.ToString().Split('|');
                foreach (var cond in rrr)
                {
                    if (cond == result)
                    {
                        return Visibility.Visible;
                    }
                }
            }

            return Visibility.Hidden;
        }
    }
}
