/*
 * Extension methods that turn copter state into spoken announcements through one shared
 * VoiceSpeaker, with text from App.LangMgr resources. Most methods return early when the model has
 * voice disabled. Several then throttle repeats by comparing DateTime.Now against a per-kind
 * timestamp in a static field. Because those fields are static, a throttle window started by one
 * copter also silences the same announcement for every other copter. The fail-safe method also
 * counts consecutive calls with certain FailSafeType bits set, so how often it is called decides
 * when those warnings speak. VoiceNormalReport alternates between two report templates through a
 * static flag.
 */
using System;
using System.Runtime.CompilerServices;
using PrireRa.Copters;
using PrireRa.Geography;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using log4net;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public static class VoiceHelper
    {
        #region 成员字段声明区

        /// <summary>
        /// 语音播报故障管理的时间
        /// </summary>
        private static DateTime _preVoiceFailSafeTime;

        /// <summary>
        /// 语音播报正常飞行信息的时间
        /// </summary>
        private static DateTime _preVoiceNormalReport;

        /// <summary>
        /// 上一次语音播报飞行器连接断开的时间
        /// </summary>
        private static DateTime _preVoiceDisconnected;

        /// <summary>
        /// Last BMS error announcement. Its default is DateTime.MinValue, so the first call always
        /// passes the throttle.
        /// </summary>
        private static DateTime _preVoiceBMSError;

        /// <summary>
        /// Throttle timestamp for VoiceStatusTextError.
        /// </summary>
        private static DateTime _preFlashError;

        /// <summary>
        /// Timestamps for the return-home and landing warnings. These are throttled to 3 s instead
        /// of the 8 s used elsewhere.
        /// </summary>
        private static DateTime _preTimeToRtlError;

        private static DateTime _preTimeToLandError;

        /// <summary>
        /// 正常播报需要更新一次信息
        /// </summary>
        private static bool _isNormalReportIncludeVolit = true;

        /// <summary>
        /// 限定震动过强错误的发布最高频率
        /// </summary>
        private static int _vibErrorSecCount;

        /// <summary>
        /// 限定输出误差过大错误的发布最高频率
        /// </summary>
        private static int _outputDiffHighSecCount;

        #endregion 

        #region 静态属性声明区

        /// <summary>
        /// The single speaker behind every announcement in this class.
        /// </summary>
        private static readonly VoiceSpeaker gsk = new VoiceSpeaker();

        #endregion 

        #region 静态属性实现区

        public static VoiceSpeaker Speaker
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return gsk; }
        }

        #endregion 

        #region 静态方法声明区

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceBMSError(this CopterModel copterModel, string content)
        {
            // The type test is false for a null model or null copter, so the condition returns
            // before IsDisabledVoice is read. The copter must also be a CopterImplSharedPart.
            if (!(copterModel?.Copter is CopterImplSharedPart) || copterModel.IsDisabledVoice)
            {
                return;
            }
            var nowTime = DateTime.Now;
            // Speaks only if more than 8 s have passed: a call at 0 s speaks, one at 5 s is
            // dropped, one at 9 s speaks. The timestamp advances even when content is empty, so an
            // empty message still blocks the next 8 s.
            if ((nowTime - _preVoiceBMSError).TotalSeconds > 8)
            {
                _preVoiceBMSError = nowTime;
                if (!string.IsNullOrEmpty(content))
                {
                    Speaker.Speak(content, VoicePriority.Normal);
                }
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceDisconnected(this CopterModel copterModel)
        {
            if (false == copterModel.IsDisabledVoice)
            {
                var nowTime = DateTime.Now;
                // Throttled to once per 8 s and spoken at low priority.
                if ((nowTime - _preVoiceDisconnected).TotalSeconds > 8)
                {
                    _preVoiceDisconnected = nowTime;
                    Speaker.Speak(App.LangMgr.GetResource("Voice_Disconnected"), VoicePriority.Low);
                }
            }
        }

        // FlightControlViewModel2 calls these two, missing here: after control of a copter is granted, and when the
        // server connection is back after a Wi-Fi reconnect
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceAppliedControlRight(this CopterModel copterModel)
        {
            if (false == copterModel.IsDisabledVoice)
            {
                // Spoken at high priority on every call, with no throttle.
                Speaker.Speak(App.LangMgr.GetResource("Voice_AppliedControlRight"), VoicePriority.High);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceConnectionIsReinstated()
        {
            // Takes no model, so no per-copter voice switch can silence it.
            Speaker.Speak(App.LangMgr.GetResource("Voice_ConnectionIsReinstated"), VoicePriority.Normal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceCommandModeNeedAltitudeThan(this CopterModel copterModel, int alt)
        {
            if (false == copterModel.IsDisabledVoice)
            {
                // alt is the only format argument passed to the localized template. The message is
                // high priority and not throttled.
                Speaker.Speak(
                    string.Format(App.LangMgr.GetResource("Voice_CommandModeNeedAltitudeThan"), alt),
                    VoicePriority.High);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceStatusTextError(this CopterModel copterModel, string text)
        {
            if (copterModel == null || copterModel.Copter == null || copterModel.IsDisabledVoice)
            {
                return;
            }
            var nowTime = DateTime.Now;
            // The throttle check comes before the text is inspected. The timestamp is set even for
            // empty text, so an empty call still blocks the next 8 s.
            if ((nowTime - _preFlashError).TotalSeconds <= 8)
            {
                return;
            }
            _preFlashError = nowTime;
            var priority = VoicePriority.Normal;
            string msg = text;
            if (!string.IsNullOrEmpty(text))
            {
                // The text may hold alternatives separated by '|', and one is chosen at random.
                // For example, "a|b|c" speaks a, b or c, while text without '|' is spoken
                // unchanged.
                var parts = text.Split('|');
                if (parts.Length > 1)
                {
                    // The generator is seeded with the current second, so two calls in the same
                    // second pick the same alternative.
                    var rand = new Random(DateTime.Now.Second);
                    msg = parts[rand.Next(0, parts.Length)];
                }

                Speaker.Speak(msg, priority);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceNormalReport(this CopterModel copterModel, bool bAtOnce = false)
        {
            if (copterModel == null || copterModel.Copter == null || copterModel.IsDisabledVoice)
            {
                return;
            }
            var nowTime = DateTime.Now;
            // bAtOnce skips the 10 s throttle and also forces the voltage variant of the report.
            if (!bAtOnce)
            {
                if ((nowTime - _preVoiceNormalReport).TotalSeconds <= 10)
                {
                    return;
                }
            }

            if (bAtOnce)
            {
                _isNormalReportIncludeVolit = true;
            }

            _preVoiceNormalReport = nowTime;

            var priority = VoicePriority.Lowest;

            // Both templates receive the same three arguments: altitude formatted with one
            // decimal, battery percentage and voltage.
            var msg = string.Format(
                App.LangMgr.GetResource(
                    _isNormalReportIncludeVolit ? "Voice_NormalReportWithVoltage" : "Voice_NormalReport"), 
                ((ILocation) copterModel.Copter)
                .Altitude.ToString("0.0"), ((ICopterStatus) copterModel.Copter)
                .PowerBattery.BatteryPer, 
                ((ICopterStatus) copterModel.Copter)
                .PowerBattery.Voltage); 
            Speaker.Speak(msg, priority);

            // Flipping the flag makes timed reports alternate between with and without voltage.
            // After a bAtOnce call, the next timed report uses the template without voltage.
            _isNormalReportIncludeVolit = !_isNormalReportIncludeVolit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceModeChanged(this CopterModel copterModel)
        {
            if (copterModel == null || copterModel.Copter == null || copterModel.IsDisabledVoice)
            {
                return;
            }
            var priority = VoicePriority.Normal;

            var prefixMsg = App.LangMgr.GetResource("Voice_ModeChanged");

            string modeMsg;
            // Several flight modes share one spoken phrase. Unlisted modes fall back to the enum
            // member's name.
            switch (copterModel.Copter.Mode)
            {
                case FlightMode.HangPutPointMode:
                case FlightMode.XY_Pointing:
                case FlightMode.XY_Optface:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_Pointing");
                    break;
                case FlightMode.VSpeedControl:
                case FlightMode.XY_VSpeed:
                case FlightMode.XY_VPoint:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_VSpeedControl");
                    break;
                case FlightMode.HOLD_ALT_Mode:
                case FlightMode.XY_HoldAlt:
                case FlightMode.XY_HoldAltPointsMode:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_HoldAlt");
                    break;
                case FlightMode.PhotoMode:
                case FlightMode.PT_Move:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_Photo");
                    break;
                case FlightMode.OverLookMode:
                case FlightMode.GimbalOverlook:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_OverLook");
                    break;
                case FlightMode.AG_Rotate:
                case FlightMode.AG_HoldAlt:
                case FlightMode.XY_HoldAltPointsMode1:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_Rotate");
                    break;
                case FlightMode.USERMode:
                case FlightMode.AG_Leader:
                case FlightMode.XY_Leader:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_User");
                    break;
                case FlightMode.AG_Move:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_Move");
                    break;
                case FlightMode.AG_Water:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_Water");
                    break;
                case FlightMode.Standby: 
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_Standby");
                    break;
                case FlightMode.HangLandReady:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_HangLandReady");
                    break;
                case FlightMode.LandReady:
                case FlightMode.Landing:
                case FlightMode.HangPutLanding:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_Landing");
                    break;
                case FlightMode.auto_power_off:
                    // This mode uses fixed English text rather than a localized resource.
                    modeMsg = "Auto power off";
                    break;
                case FlightMode.HangLoadReady:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_HangLoadReady");
                    break;
                case FlightMode.HangLoading:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_HangLoading");
                    break;
                case FlightMode.HangLoadReadyError:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_HangLoadReadyError");
                    break;
                case FlightMode.HangLoadReadyOk:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_HangLoadReadyOk");
                    break;
                case FlightMode.HangLoadLifting:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_HangLoadLifting");
                    break;
                case FlightMode.HangLoadLiftingOk:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_HangLoadLiftingOk");
                    break;
                case FlightMode.HangLoadReadyBreak:
                    modeMsg = App.LangMgr.GetResource("Voice_Mode_HangLoadReadyBreak");
                    break;
                default:
                    modeMsg = copterModel.Copter.Mode.ToString();
                    break;
            }
            // The result is the localized prefix, a colon, then the mode phrase.
            var msg = prefixMsg + ": " + modeMsg;
            Speaker.Speak(msg, priority);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceFailSafeErrorIfNeeded(this CopterModel copterModel)
        {
            if (copterModel == null)
            {
                return;
            }
            var copter = copterModel.Copter as CopterImplSharedPart;
            if (copter == null || copterModel.IsDisabledVoice)
            {
                return;
            }

            var nowTime = DateTime.Now;
            if (copter.FailSafe)
            {
                // The general fail-safe message is throttled to once per 8 s.
                if ((nowTime - _preVoiceFailSafeTime).TotalSeconds > 8)
                {
                    _preVoiceFailSafeTime = nowTime;
                    var priority = VoicePriority.Normal;

                    var msg = App.LangMgr.GetResource("Voice_FailSafe");
                    Speaker.Speak(msg, priority);
                }
            }
            // The counter counts consecutive calls with this bit set, and any call without the bit
            // resets it.
            if (((int)copter.FailSafeType & 8192) != 0)
            {
                _vibErrorSecCount++;
                // An int compared with 5.5 means the sixth consecutive call speaks. The counter
                // then restarts, so the message repeats every sixth call while the bit stays set.
                // If the resource is empty, the counter is not reset and keeps growing.
                if (_vibErrorSecCount >= 5.5)
                {
                    var msg = App.LangMgr.GetResource("Voice_VibrationTooHigh");
                    if (!string.IsNullOrEmpty(msg))
                    {
                        Speaker.Speak(msg, VoicePriority.High);
                        _vibErrorSecCount = 0;
                    }
                }
            }
            else
            {
                _vibErrorSecCount = 0;
            }
            if (((int)copter.FailSafeType & 32768) != 0)
            {
                _outputDiffHighSecCount++;
                // The same scheme with 3.5, so the fourth consecutive call speaks.
                if (_outputDiffHighSecCount >= 3.5)
                {
                    var msg = App.LangMgr.GetResource("Voice_OutputDiffTooHigh");
                    if (!string.IsNullOrEmpty(msg))
                    {
                        Speaker.Speak(msg, VoicePriority.High);
                        _outputDiffHighSecCount = 0;
                    }
                }
            }
            else
            {
                _outputDiffHighSecCount = 0;
            }

            // Not throttled: it speaks on every call while this bit is set and also pushes the
            // text into the model's warning texts.
            if (((int)copter.FailSafeType & 128) != 0)
            {
                var msg = App.LangMgr.GetResource("Voice_FailSafeWarning");
                if (!string.IsNullOrEmpty(msg))
                {
                    Speaker.Speak(msg, VoicePriority.High);
                    copterModel.UpdateWarningTexts(new[] { msg });
                }
            }
            if (((int)copter.FailSafeType & 16) != 0)
            {
                var msg = App.LangMgr.GetResource("Voice_TimeToRtl");
                if (!string.IsNullOrEmpty(msg))
                {
                    // Speech is throttled to once per 3 s, but the warning text is updated on
                    // every call while the bit is set.
                    if ((nowTime - _preTimeToRtlError).TotalSeconds > 3)
                    {
                        _preTimeToRtlError = nowTime;
                        Speaker.Speak(msg, VoicePriority.High);
                    }
                    copterModel.UpdateWarningTexts(new[] { msg });
                }
            }
            if (((int)copter.FailSafeType & 32) != 0)
            {
                var msg = App.LangMgr.GetResource("Voice_TimeToLand");
                if (!string.IsNullOrEmpty(msg))
                {
                    // Same 3 s speech throttle as the return-home warning, with its own timestamp,
                    // so each warning can speak independently.
                    if ((nowTime - _preTimeToLandError).TotalSeconds > 3)
                    {
                        _preTimeToLandError = nowTime;
                        Speaker.Speak(msg, VoicePriority.High);
                    }
                    copterModel.UpdateWarningTexts(new[] { msg });
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VoiceUnlockReport(this CopterModel copterModel)
        {
            if (copterModel == null || copterModel.IsDisabledVoice || copterModel.Copter == null)
            {
                return;
            }
            var copter = copterModel.Copter as CopterImplSharedPart;
            if (copter == null)
            {
                return;
            }
            string msg = null;
            // Arm states with no case leave msg null, and nothing is spoken.
            switch (copter.ArmState)
            {
                case ArmStateType.Locked:
                    msg = App.LangMgr.GetResource("Voice_Locked");
                    break;
                case ArmStateType.ReadyToUnlock:
                    msg = App.LangMgr.GetResource("Voice_ReadyToUnlock");
                    break;
                case ArmStateType.Unlocked:
                    msg = App.LangMgr.GetResource("Voice_Unlocked");
                    break;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                Speaker.Speak(msg, VoicePriority.High);
            }
        }

        #endregion
    }
}
