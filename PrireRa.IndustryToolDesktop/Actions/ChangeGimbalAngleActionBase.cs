/*
 * Holds a gimbal angle for camera-ready actions and steers the gimbal toward it by sending a PWM
 * value through mobile control. Derived actions call ChangedDegress. The angle is copied to and
 * from a TakePhotoFlightAction or a StartVideoFlightAction.
 */
using PrireRa.CommercialServices.Models;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Actions
{
    /// <summary>
    /// 改变云台角度 基类
    /// </summary>
    public abstract class ChangeGimbalAngleActionBase : CameraReadyActionBase
    {
        private ushort _Angle;

        public ushort Angle
        {
            get => _Angle;
            set => Set(nameof(Angle), ref _Angle, value);
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // dynamic lets one statement read Angle from either of the two flight-action types;
            // any other type leaves Angle unchanged.
            dynamic action = null;
            if (flightAction is TakePhotoFlightAction || flightAction is StartVideoFlightAction)
            {
                action = flightAction;
            }

            if (action != null)
            {
                Angle = action.Angle;
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            dynamic action = null;
            if (flightAction is TakePhotoFlightAction || flightAction is StartVideoFlightAction)
            {
                action = flightAction;
            }

            if (action != null)
            {
                action.Angle = Angle;
            }
        }

        protected async Task ChangedDegress(ICopter copter, CancellationTokenSource cancelToken)
        {
            // Sends the PWM six times, 500 ms apart. Only a cancellation during the delay ends the
            // loop early, and reaching the angle only writes a log entry.
            for (var i = 6; i > 0; i--)
            {
                if (cancelToken.IsCancellationRequested)
                {
                    LogHelper.MainLog.Debug("取消操作");
                }
                // Maps degrees to PWM around 1500: for example, Angle 45 gives 45 × 4.444444 ≈
                // 200, so pwm = 1700.
                var pwm = (ushort)Math.Round(Angle * 4.444444f + 1500, 0);
                LogHelper.MainLog.Debug(
                    string.Format("设置云台角度{0}, PWM={1}", Angle,
                    pwm));
                await copter.SetMobileControlAsync(null, null, null, null, null, null, pwm, null, null);
                try
                {
                    await Task.Delay(500, cancelToken.Token);
                }
                catch (TaskCanceledException)
                {
                    break;
                }
                // Channel7 is compared with Angle itself, not with pwm, within a tolerance of 10.
                if (Math.Abs(copter.Channel7 - Angle) < 10)
                {
                    LogHelper.MainLog.Debug("云台角度已达成" + Angle);
                }
            }
        }
    }
}
