/*
 * Decides whether the execute-wayline button is enabled from nine bound values in a fixed order:
 * connection, GPS connection, running, upgrading and self-check flags, indoor and outdoor
 * satellite counts, GPS mode, and a last flag. A wrong count or type in any slot yields false.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Views;
using GMap.NET.WindowsPresentation;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class EnableExeWaylineButtonConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isConnected = false;
            bool isGpsConnected = false;
            bool isRuning = false;
            bool isUpgrading = false;
            bool isSelfChecking = false;
            int gpsMode = 0;
            byte satCountIndoor = 0;
            byte satCountOutdoor = 0; 
            bool isDisableExeButton = false;

            // Each slot is type-checked exactly, so a boxed int where a byte is expected fails and
            // disables the button.
            if (value.Length != 9)
                return false;

            if (value[0] is bool)
            {
                isConnected = (bool)value[0];
            }
            else
            {
                return false;
            }

            if (value[1] is bool)
            {
                isGpsConnected = (bool)value[1];
            }
            else
            {
                return false;
            }

            if (value[2] is bool)
            {
                isRuning = (bool)value[2];
            }
            else
            {
                return false;
            }

            if (value[3] is bool)
            {
                isUpgrading = (bool)value[3];
            }
            else
            {
                return false;
            }

            if (value[4] is bool)
            {
                isSelfChecking = (bool)value[4];
            }
            else
            {
                return false;
            }

            if (value[5] is byte)
            {
                satCountIndoor = (byte)value[5];
            }
            else
            {
                return false;
            }

            if (value[6] is byte)
            {
                satCountOutdoor = (byte)value[6];
            }
            else
            {
                return false;
            }

            if (value[7] is int)
            {
                gpsMode = (int)value[7];
            }
            else
            {
                return false;
            }

            if (value[8] is bool)
            {
                isDisableExeButton = (bool)value[8];
            }
            else
            {
                return false;
            }


            // GPS mode 1 selects the outdoor count and any other mode the indoor one; with mode 1,
            // outdoor 12 and indoor 3, the count used is 12.
            byte satCount = (gpsMode == 1) ? satCountOutdoor : satCountIndoor;

            // True only when both connections are up, all three activity flags are false,
            // isDisableExeButton is true and the chosen count reaches
            // SystemEnvir.MinSatCountToTakeOff.
            bool result = isConnected && isGpsConnected && !isRuning && !isUpgrading && !isSelfChecking && isDisableExeButton && satCount >= SystemEnvir.MinSatCountToTakeOff;
            return result;
        }
    }
}
