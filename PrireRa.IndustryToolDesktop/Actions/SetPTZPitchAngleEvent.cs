/*
 * Sets the gimbal pitch by writing a target value to channel 7, then checks the copter's reported
 * channel 7 against it. It retries up to three times, with a three-second wait each time. Success
 * returns true, and three misses return false.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    /// <summary>
    /// 设置ptz俯仰角任务
    /// </summary>
    public class SetPTZPitchAngleEvent : AutoEvent
    {
        /// <summary>
        /// Target channel 7 value that is written on each try and compared with the copter's
        /// Channel7 reading.
        /// </summary>
        private ushort _channel7ForAngle;
        private ICopter _copter;

        /// <summary>
        /// 俯仰角
        /// </summary>
        /// <param name="copter"></param> 
        /// <param name="ch7ForAngle"></param>
        public SetPTZPitchAngleEvent(ICopter copter, ushort ch7ForAngle)
        {
            this._copter = copter;
            this._channel7ForAngle = ch7ForAngle;
        }

        /// <summary>
        /// 事件名
        /// </summary>
        /// <returns></returns>
        public override EventType TaskName()
        {
            return EventType.Angle;
        }

        /// <summary>
        /// 执行事件任务
        /// </summary>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public async override Task<bool> GoToDo(CancellationTokenSource cancelToken)
        {
            LogHelper.MainLog.Debug("SetPTZPitchAngleEvent开始：" + _channel7ForAngle);
            var workCount = 3;
            while (workCount > 0)
            {
                // Unlike LoiterEvent, the token is used directly, so callers must pass a non-null
                // CancellationTokenSource.
                if (cancelToken.IsCancellationRequested)
                {
                    LogHelper.MainLog.Debug("SetPTZPitchAngleEvent cancelled.");
                    return false;
                }
                //设置俯仰角指令
                LogHelper.MainLog.Debug("SetPTZPitchAngleEvent 设置俯仰角" + _channel7ForAngle);
                await _copter.SetChannelsAsync( channel7:_channel7ForAngle);
                // 等待3000毫秒以确定是否设置俯仰角成功
                await Task.Delay(3000, cancelToken.Token);
                // Cancelling during the preceding delay throws TaskCanceledException out of this
                // method instead of returning false.
                if (CheckIfEndCondition())
                {
                    LogHelper.MainLog.Debug($"SetPTZPitchAngleEvent获得云台角度{_channel7ForAngle}");
                    return true;
                }
                workCount--;
            }
            return false;
        }

        /// <summary>
        /// 检查是否达到了设置云台角度的目的
        /// </summary>
        /// <returns></returns>
        private bool CheckIfEndCondition()
        {
            // The tolerance is under 10: a target of 1500 passes with readings from 1491 to 1509,
            // while 1510 fails.
            return Math.Abs(_copter.Channel7 - _channel7ForAngle) < 10;
        }
    }
}
