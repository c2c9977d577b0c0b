/*
 * Turns a copter's BMS error state into a list of localized warning texts, and looks up localized
 * error text for a flight-controller status string. GetBMSWarningTexts picks one of two rule sets
 * by copter type. Every type except Q纯电系列 reads mostly boolean flags and adds a lock-state suffix
 * to each resource key. Q纯电系列 reads only alarm levels, with no suffix, and only when the BMS
 * reports an error. Both methods resolve text through the shared App.LangMgr; GetBMSWarningTexts
 * uses it without a null check, while GetStatusErrorText yields null when it is absent.
 */
using PrireRa.Copters;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    using Models = PrireRa.Models;   // BMSAlarmLevelType is 009's, not in 015's ...IndustryToolDesktop.Models

    /// <summary>
    /// 错误代码静态文本帮助类
    /// </summary>
    public static class ErrorStatusStaticResourceHelper
    {
        /// <summary>
        /// 获取BMS的警告信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<string> GetBMSWarningTexts(this CopterImplSharedPart copter)
        {
            // Texts are added in the order of the checks below, and that order is kept in the
            // result. When no check fires, the caller gets an empty list rather than null.
            var resultList = new List<string>();

            // Every type except Q纯电系列 uses the flag-based checks with lock-state keys. Q纯电系列 takes
            // the alarm-level checks in the else branch.
            if (copter.CopterType != PrireRaCopterType.Q纯电系列)
            {
                // This suffix is added to every resource key in this branch, so one warning has
                // separate texts for the locked and unlocked state. For example, a terribly low
                // single-cell voltage on a locked copter looks up
                // "BMS_Single_Voltage_Terrible_Low-锁前".
                var isLockStatus = "-锁前";

                if (copter.IsUnlocked)
                {
                    // Once the copter is unlocked, the same flags map to "-锁后" keys, for example
                    // "Battery_Low-锁后".
                    isLockStatus = "-锁后";
                }

                if (copter.BMS.ErrorsInfo.IsBatterySingleVoltageTerribleLow)
                {
                    resultList.Add(App.LangMgr.GetResource("BMS_Single_Voltage_Terrible_Low" + isLockStatus));
                }

                if (copter.BMS.ErrorsInfo.IsBatteryTerribleLow)
                {
                    resultList.Add(App.LangMgr.GetResource("BMS_Voltage_Terrible_Low" + isLockStatus));
                }

                // This is read only while locked, so it always uses the "-锁前" key. The in-flight
                // difference flag further down covers the unlocked state with the same base key.
                // Because the two conditions exclude each other, at most one voltage-difference
                // text is added per call.
                if (copter.BMS.ErrorsInfo.IsBatteryVoltageDifferenceTooLargeBeforeTakeOff && !copter.IsUnlocked)
                {
                    resultList.Add(App.LangMgr.GetResource("Battery_Voltage_Difference_Too_Large" + isLockStatus));
                }

                // Low temperature is reported only before unlocking, so its key always resolves to
                // "Battery_Temperature_Low-锁前".
                if (copter.BMS.ErrorsInfo.IsBatteryTemperatureLow && !copter.IsUnlocked)
                {
                    resultList.Add(App.LangMgr.GetResource("Battery_Temperature_Low" + isLockStatus));
                }

                // This is the counterpart of the pre-takeoff check: a different flag, read only
                // while unlocked, so the key becomes "Battery_Voltage_Difference_Too_Large-锁后".
                if (copter.BMS.ErrorsInfo.IsBatteryVoltageDifferenceTooLarge && copter.IsUnlocked)
                {
                    resultList.Add(App.LangMgr.GetResource("Battery_Voltage_Difference_Too_Large" + isLockStatus));
                }

                // Single-cell low and pack low checks run in both lock states, so one reading can
                // add several low-voltage texts at once.
                if (copter.BMS.ErrorsInfo.IsBatterySingleVoltageLow)
                {
                    resultList.Add(App.LangMgr.GetResource("BMS_Single_Voltage_Low" + isLockStatus));
                }

                if (copter.BMS.ErrorsInfo.IsBatteryVoltageLow)
                {
                    resultList.Add(App.LangMgr.GetResource("BMS_Voltage_Low" + isLockStatus));
                }

                if (copter.BMS.ErrorsInfo.IsBatteryLow)
                {
                    resultList.Add(App.LangMgr.GetResource("Battery_Low" + isLockStatus));
                }

                // Discharge overcurrent counts only while unlocked, so this entry always gets the
                // "-锁后" key.
                if (copter.BMS.ErrorsInfo.IsBatteryDischargeCurrentOverload && copter.IsUnlocked)
                {
                    resultList.Add(App.LangMgr.GetResource("Battery_Discharge_Current_Overload" + isLockStatus));
                }

                if (copter.BMS.ErrorsInfo.IsBatteryTemperatureHigh)
                {
                    resultList.Add(App.LangMgr.GetResource("Battery_Temperature_High" + isLockStatus));
                }

                // This is the only check in this branch that reads an alarm level instead of a
                // bool. Any level other than 正常 adds the warning, whatever its severity.
                if (copter.BMS.ErrorsInfo.IsBatteryCommunicationFailure != Models.BMSAlarmLevelType.正常)
                {
                    resultList.Add(App.LangMgr.GetResource("BMS_Communication_Failure" + isLockStatus));
                }
            }
            else
            {
                // For Q纯电系列, the alarm levels are read only when HasBmsError is set. If it is
                // clear, the method returns an empty list even when some level differs from 正常.
                if (copter.BMS.HasBmsError)
                {
                    // Each check below adds its text for any level other than 正常, so every
                    // non-normal severity yields the same text. These keys carry no lock-state
                    // suffix.
                    if (copter.BMS.ErrorsInfo.IsBatteryCommunicationFailure != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_Communication_Failure"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmCellOv != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_CellOv"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmCellUv != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_CellUv"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmCellOt != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_CellOt"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmCellUt != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_CellUt"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmCellLbk != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_CellLbk"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmCellTbk != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_CellTbk"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmBattDv != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_BattDv"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmBattDt != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_BattDt"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmBattOv != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_BattOv"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmBattUv != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_BattUv"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmBattOc != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_BattOc"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmBattUc != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_BattUc"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmChrgOcs != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_ChrgOcs"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmDschOcs != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_DschOcs"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmChrgOct != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_ChrgOct"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmDschOct != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_DschOct"));
                    }

                    // The remaining checks follow the same pattern; their position here fixes
                    // where each text appears in the result.
                    if (copter.BMS.ErrorsInfo.IsBatteryAlmBsuOffline != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_BsuOffline"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmBsuFault != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_BsuFault"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmLeakOc != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_LeakOc"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmPrechrgFail != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_PrechrgFail"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmAuxFail != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_AuxFail"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmBmuFail != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_BmuFail"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmVcuOffline != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_VcuOffline"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmHvrelFail != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_HvrelFail"));
                    }

                    if (copter.BMS.ErrorsInfo.IsBatteryAlmHallBreak != Models.BMSAlarmLevelType.正常)
                    {
                        resultList.Add(App.LangMgr.GetResource("BMS_ALM_HallBreak"));
                    }
                }
            }

            // The texts are already resolved at this point, so enumerating the returned sequence
            // again does not query App.LangMgr again.
            return resultList;
        }

        /// <summary>
        /// 获取飞控状态文本的错误提示: 语言资源里以该状态文本为键的文字("|"分隔的几种说法任选其一播报);
        /// 不是错误的状态文本没有对应资源, 返回空串
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetStatusErrorText(string statusText)
        {
            // Trim lets a status string with surrounding whitespace match its resource key. The ?.
            // operators make the result null when App.LangMgr is not set, and a null statusText is
            // passed on as null.
            return App.LangMgr?.GetResource(statusText?.Trim());
        }
    }
}
