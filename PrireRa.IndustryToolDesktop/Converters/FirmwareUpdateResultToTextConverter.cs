/*
 * Maps a firmware update result to localized status text through a fixed switch of resource keys.
 * The binding needs exactly two values, the result and a second value that must be a string or
 * null and is never read; any other shape returns an empty string. Result values without a case
 * also give an empty string.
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
    class FirmwareUpdateResultToTextConverter : OneWayMultiValueConverter
    {
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 2 && values[0] is FirmwareUpdateResult &&
                (values[1] == null || values[1] is string))
            {
                // Each case returns directly; a FirmwareUpdateResult member not listed here falls
                // out of the switch to the empty string.
                switch ((FirmwareUpdateResult)values[0])
                {
                    case FirmwareUpdateResult.WritedDone:
                        return App.LangMgr.GetResource("str30090");
                    case FirmwareUpdateResult.ReadyToSetParams:
                        return App.LangMgr.GetResource("str30093");
                    case FirmwareUpdateResult.Succeeded:
                        return App.LangMgr.GetResource("str30095");
                    case FirmwareUpdateResult.AlreadyUpToDate:
                        return App.LangMgr.GetResource("str30099");
                    case FirmwareUpdateResult.DownloadingFirmware:
                        return App.LangMgr.GetResource("str30101");
                    case FirmwareUpdateResult.FailedToDownloadFirmware:
                        return App.LangMgr.GetResource("str30103");
                    case FirmwareUpdateResult.DownloadedFirmware:
                        return App.LangMgr.GetResource("str30105");
                    case FirmwareUpdateResult.UpdatingFirmware:
                        return App.LangMgr.GetResource("str30107");
                    case FirmwareUpdateResult.DownloadingParamSetting:
                        return App.LangMgr.GetResource("str30109");
                    case FirmwareUpdateResult.FailedToDownloadParamSetting:
                        return App.LangMgr.GetResource("str30111");
                    case FirmwareUpdateResult.RestoringParamSetting:
                        return App.LangMgr.GetResource("str30113");
                    // This state yields an empty string, so the bound text is cleared while it
                    // lasts.
                    case FirmwareUpdateResult.WaitingForUnpluginAndPlugin:
                        return string.Empty;
                    case FirmwareUpdateResult.Rebooting:
                        return App.LangMgr.GetResource("str30117");
                    // Connection loss, cancellation and general failure share one key, so the text
                    // cannot tell them apart.
                    case FirmwareUpdateResult.ConnectionBroken:
                    case FirmwareUpdateResult.UpdateCancel:
                    case FirmwareUpdateResult.Failed:
                        return App.LangMgr.GetResource("str30119");
                    case FirmwareUpdateResult.FirmwareFileError:
                        return App.LangMgr.GetResource("str30121");
                    case FirmwareUpdateResult.FailedBecauseOfOffline:
                        return App.LangMgr.GetResource("str30123");
                    case FirmwareUpdateResult.FailedNoFirmwareFileSelected:
                        return App.LangMgr.GetResource("str30125");
                    case FirmwareUpdateResult.FailedRecoveriedParams:
                        return App.LangMgr.GetResource("str30127");
                }
            }
            return string.Empty;
        }
    }
}
