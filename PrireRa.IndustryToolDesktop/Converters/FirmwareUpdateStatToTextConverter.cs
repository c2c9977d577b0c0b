/*
 * Maps a firmware update state flag to localized text, one resource key per listed state. It uses
 * the same two-value binding shape as the result converter, with a second value that must be a
 * string or null and is never read.
 */
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.UserToolkit.Lib;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    /// <summary>
    /// No access modifier, so the class is internal to this assembly.
    /// </summary>
    class FirmwareUpdateStatToTextConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2 && values[0] is FirmwareUpdateStateFlag &&
                (values[1] == null || values[1] is string))
            {
                // Only the nine listed flags produce text; any other value returns an empty
                // string.
                switch ((FirmwareUpdateStateFlag)values[0])
                {
                    case FirmwareUpdateStateFlag.Authenticating:
                        return App.LangMgr.GetResource("str30129");
                    case FirmwareUpdateStateFlag.Burning:
                        return App.LangMgr.GetResource("str30131");
                    case FirmwareUpdateStateFlag.Connecting:
                        return App.LangMgr.GetResource("str30133");
                    case FirmwareUpdateStateFlag.Erasing:
                        return App.LangMgr.GetResource("str30135");
                    case FirmwareUpdateStateFlag.ExceptionOccured:
                        return App.LangMgr.GetResource("str30137");
                    case FirmwareUpdateStateFlag.NoDataReturned:
                        return App.LangMgr.GetResource("str30139");
                    case FirmwareUpdateStateFlag.ReadingHexFile:
                        return App.LangMgr.GetResource("str30141");
                    case FirmwareUpdateStateFlag.Succeeded:
                        return App.LangMgr.GetResource("str30143");
                    case FirmwareUpdateStateFlag.Verifying:
                        return App.LangMgr.GetResource("str30145");
                }
            }
            return string.Empty;
        }

    }
}
