/*
 * Turns the first of two bound values, when it is a LoadDevice, into the firmware-version text
 * built by LoadDeviceHelper.CombineSubFirmwareVersion; anything else gives an empty string.
 */
using static PrireRa.Copters.EHCopter;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class LoadDeviceFirmwareVersionConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A binding with any other count of values gets the empty string.
            if (values.Length == 2)
            {
                if (values[0] is LoadDevice loadDevice)
                {
                    return LoadDeviceHelper.CombineSubFirmwareVersion(loadDevice);
                }
            }
            return string.Empty;
        }
    }
}
