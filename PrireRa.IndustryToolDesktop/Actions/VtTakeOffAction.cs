/*
 * Ties the VtTakeOff action type to the flight controller's Takeoff command and moves takeoff
 * settings between a stored VtTakeOffFlightAction record and the mission. The altitude and four
 * parameters are kept on the MissionEx, not on this action. Both copy methods therefore read or
 * write the mission and do nothing when it is not a MissionEx. Execution is the inherited waypoint
 * DoWork.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class VtTakeOffAction : WaypointActionBase
    {
        /// <summary>
        /// ActionList creates this class through Activator.CreateInstance, which needs this public
        /// parameterless constructor.
        /// </summary>
        public VtTakeOffAction()
        {
            // ActionType is set here so that each instance reports the same type that its match
            // methods check.
            this.ActionType = FlightActionType.VtTakeOff;
        }

        #region 重写任务动作公用方法

        /// <summary>
        /// 检查指定的任务动作类型是否匹配
        /// </summary>
        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.VtTakeOff;
        }
        /// <summary>
        /// 检查指定的飞控命令类型是否匹配
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return command == FlightCommand.Takeoff;
        }

        /// <summary>
        /// 返回匹配的任务动作类型
        /// </summary>
        /// <returns></returns>
        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.VtTakeOff;
        }

        /// <summary>
        /// 返回匹配的飞控命令类型
        /// </summary>
        /// <returns></returns>
        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.Takeoff;
        }

        /// <summary>
        /// 返回匹配的任务动作实例
        /// </summary>
        /// <returns></returns>
        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new VtTakeOffFlightAction();
        }



        /// <summary>
        /// 由数据库数据赋值当前类型的属性值
        /// </summary>
        /// <param name="flightAction"></param>
        public override void SetValueByFlightAction(FlightActionBase flightAction,IMissionOnMap mission)
        {
            // Base values are applied first; the takeoff fields below then go onto the mission.
            base.SetValueByFlightAction(flightAction, mission);
            var action = flightAction as VtTakeOffFlightAction;
            if (action != null)
            {
                // A flight action of another type, or a mission that is not a MissionEx, leaves
                // the mission unchanged.
                var missionEx = mission as MissionEx;
                if (missionEx != null)
                {
                    missionEx.Altitude = action.Altitude;
                    missionEx.Param1 = action.Param1;
                    missionEx.Param2 = action.Param2;
                    missionEx.Param3 = action.Param3;
                    missionEx.Param4 = action.Param4;
                }
            }
        }

        /// <summary>
        /// 将当前对象属性拷贝到目标对象属性
        /// </summary>
        /// <param name="flightAction">目标对象</param>
        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // No base call is made here, so only altitude and Param1 to Param4 are written, and
            // only when both casts succeed.
            var vtTakeOffFlightAction = flightAction as VtTakeOffFlightAction;
            if (vtTakeOffFlightAction != null)
            {
                var missionEx = mission as MissionEx;
                if (missionEx != null)
                {
                    vtTakeOffFlightAction.Altitude = missionEx.Altitude;
                    vtTakeOffFlightAction.Param1 = missionEx.Param1;
                    vtTakeOffFlightAction.Param2 = missionEx.Param2;
                    vtTakeOffFlightAction.Param3 = missionEx.Param3;
                    vtTakeOffFlightAction.Param4 = missionEx.Param4;
                }
            }
        }

        #endregion
    }
}
