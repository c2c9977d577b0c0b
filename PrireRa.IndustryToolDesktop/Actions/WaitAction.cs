/*
 * Pauses a mission for a set number of seconds, 3 by default, and is stored as a WaitFlightAction
 * record. It has no flight controller command, so CheckIfMatchedFlightCommand is false for every
 * command and only the Wait action type matches. After the pause, DoWork may turn the copter's
 * heading toward the next waypoint before it reports success.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using System;
using System.Media;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class WaitAction : MissionActionBase, INoFlightRoutDrawingAction
    {
        /// <summary>
        /// 默认3秒（单位为秒）
        /// </summary>
        private float _seconds = 3;
        /// <summary>
        /// 默认3秒（单位为秒）
        /// 设置为小数时，就是毫秒时长
        /// </summary>
        public float Seconds
        {
            get { return _seconds; }
            // The setter goes through the base Set helper with the property expression, the same
            // path the waypoint properties use.
            set { Set(() => Seconds, ref _seconds, value); }
        }

        /// <summary>
        /// 将当前对象属性拷贝到目标对象属性
        /// </summary>
        /// <param name="flightAction"></param>
        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // Only Seconds is copied; the mission argument is unused, and records of other types
            // are ignored.
            var waitFlightAction = flightAction as WaitFlightAction;
            if (waitFlightAction != null)
            {
                waitFlightAction.Seconds = Seconds;
            }
        }

        /// <summary>
        /// 由数据库数据赋值当前类型的属性值
        /// </summary>
        /// <param name="flightAction"></param>
        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            var waitFlightAction = flightAction as WaitFlightAction;
            if (waitFlightAction != null)
            {
                Seconds = waitFlightAction.Seconds;
            }
        }

        #region 重写任务动作公用方法

        /// <summary>
        /// 检查指定的任务动作类型是否匹配
        /// </summary>
        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.Wait;
        }
        /// <summary>
        /// 检查指定的飞控命令类型是否匹配
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            // No flight command maps to this action, so it is matched by action type only.
            return false;
        }

        /// <summary>
        /// 返回匹配的任务动作实例
        /// </summary>
        /// <returns></returns>
        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new WaitFlightAction();
        }

        /// <summary>
        /// 返回匹配的任务动作类型
        /// </summary>
        /// <returns></returns>
        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.Wait;
        }

        #endregion

        #region 重写实现任务动作逻辑

        /// <summary>
        /// 当前实例对应的任务动作的逻辑处理
        /// </summary>
        /// <returns></returns>
        public async override Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            // Fractional seconds give waits shorter than a second, e.g. 1.5 waits 1500 ms. The
            // token must be non-null, and cancelling throws TaskCanceledException, which skips the
            // heading step and the success result.
            await Task.Delay(TimeSpan.FromSeconds(Seconds), cancelToken.Token);
            // 检查是否需要航点飞行机头可转向下一个航点动作
            await MakeYawPointToNextWaypointIfNecessary(copter, nextMissionOrAction);
            return WorkResult.Succeed;
        }

        #endregion
    }
}
