/*
 * Shows the battery OTA option only when three conditions hold: the copter is one of three listed
 * types, the flight-controller firmware version is at least
 * CopterModel.FIRMWARE_VERSION_BAT_BATTERY_FLASH, and the BMS version passes a byte-level check.
 * Any other input gives Hidden.
 */
using System;
using System.Globalization;
using System.Windows;

using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class IsBatteryOTASupportedToVisibilityConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 3 && values[0] is PrireRaCopterType && values[1] is uint && values[2] is int)
            {
                PrireRaCopterType copterType = (PrireRaCopterType)values[0];
                uint apVersion = (uint)values[1];
                int bmsVersion = (int)values[2];

                if (copterType == PrireRaCopterType.PRIRERA184 || copterType == PrireRaCopterType.EHANGNX ||
                    copterType == PrireRaCopterType.PRIRERA216)
                {
                    if (apVersion >= CopterModel.FIRMWARE_VERSION_BAT_BATTERY_FLASH)
                    {
                        // BitConverter uses the machine's byte order, so bytes[0] is the low byte
                        // on little-endian hosts.
                        byte[] bytes = BitConverter.GetBytes(bmsVersion);
                        // The second byte divided by 10 must reach 2.6, so 26 passes and 25 fails,
                        // and the first byte must equal 77.
                        if (bytes != null && bytes[1] / 10f >= 2.6f && bytes[0] == 77)
                        {
                            return Visibility.Visible;
                        }
                    }
                }

                return Visibility.Hidden;
            }
            return Visibility.Hidden;
        }
    }
}
