/*
 * Turns the copter to an absolute yaw heading as one AutoEvent step: it sends the yaw command,
 * waits, and then checks the reported heading against the target.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.Copters;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class SetYawEvent : AutoEvent
    {
        private int _yaw;
        private ICopter _copter;
        public SetYawEvent(ICopter copter, int yaw)
        {
            _copter = copter;
            _yaw = yaw;
        }

        public override EventType TaskName()
        {
            return EventType.Set_Yaw;
        }

        /// <summary>
        /// Makes up to three attempts, each sending the yaw command, waiting 3 s and checking the
        /// heading. Cancellation before a send or during the wait returns false. Robot calls this
        /// up to three times, so one step can send the command up to nine times.
        /// </summary>
        public override async Task<bool> GoToDo(CancellationTokenSource cancelToken)
        {
            try
            {
                LogHelper.MainLog.Debug("进入马达事件:" + _yaw);
                int retry_count = 3;
                do
                {
                    if (cancelToken.IsCancellationRequested)
                    {
                        LogHelper.MainLog.Debug("马达旋转结束");
                        return false;
                    }
                    await _copter.SetMobileControlAsync(yaw: _yaw);
                    try
                    {
                        await Task.Delay(3000, cancelToken.Token);
                    }
                    catch (TaskCanceledException)
                    {
                        return false;
                    }
                    if (CheckIfEndCondition())
                    {
                        LogHelper.MainLog.Debug("偏航角指令已达成" + _yaw);
                        return true;
                    }
                    retry_count--;
                } while (retry_count > 0);
                return false;
            }
            catch (Exception)
            {
                throw;
            }

        }

        private bool CheckIfEndCondition()
        {
            // Negative headings are mapped into 0–360 before the comparison; for example, -90
            // becomes 270.
            float nowYaw = _copter.Yaw;
            if (nowYaw < 0)
                nowYaw += 360;
            // A target of 0 accepts headings within 3 degrees either side of north (above 357 or
            // below 3). Other targets accept an open ±3 window; for example, 90 accepts 87 < yaw <
            // 93.
            if (_yaw == 0)
            {
                if (nowYaw > 357||nowYaw<3)
                    return true;
            }
            else
            {
                if (nowYaw > _yaw - 3 && nowYaw < _yaw + 3)
                    return true;
            }
            return false;
        }

    }
}
