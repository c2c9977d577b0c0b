/*
 * Asks the copter to hover and confirms that it reached LOITER mode, trying up to three times.
 * Each try waits three seconds after the request before checking the mode. It returns true on the
 * first confirmed try, and false after three failures or on cancellation.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class LoiterEvent : AutoEvent
    {
        private readonly ICopter Copter;
        public LoiterEvent(ICopter copter)
        {
            this.Copter = copter;
        }
        public override EventType TaskName()
        {
            return EventType.Set_Loiter;
        }
        /// <summary>
        /// 执行看航点的事件
        /// </summary>
        /// <param name="cancelToken">不传令牌，就是循环执行x次 传令牌 取消令牌了就停止</param>
        public async override Task<bool> GoToDo(CancellationTokenSource cancelToken)
        {
            LogHelper.MainLog.Debug("LoiterEvent开始");
            int workCount = 3;
            while (workCount > 0)
            {
                // A null token is allowed. Cancellation is only checked before each try, so a
                // request already sent and its wait still finish.
                if (cancelToken != null && cancelToken.IsCancellationRequested)
                {
                    LogHelper.MainLog.Debug("LoiterEvent cancelled.");
                    return false;
                }
                //执行set_loiter
                await Copter.HoverAsync();
                LogHelper.MainLog.Debug("LoiterEvent结束");
                //等待3秒来确定是否设置了 Loiter
                await Task.Delay(TimeSpan.FromSeconds(3));
                //最后检查充分和必要条件，避免第一次执行时，判断条件短路的情况
                if (EndCondition())
                {
                    LogHelper.MainLog.Debug("LoiterEvent成功");
                    return true;
                }
                workCount--;
            }
            return false;
        }

        /// <summary>
        /// Success needs the copter's reported mode to be LOITER, read once after the wait.
        /// </summary>
        public bool EndCondition()
        {
            return Copter.Mode == FlightMode.LOITER;
        }
    }
}
