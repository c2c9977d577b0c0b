/*
 * Action that turns the copter to a target yaw. DoWork sends Yaw through SetMobileControlAsync up
 * to four times and waits 800 ms after each send. It stops with Succeed once CheckIfEndCondition
 * sees the copter's heading within 3 degrees of the target. It returns Canceled when cancellation
 * is seen at the start of a pass, and Failed after four misses. Yaw is copied to and from
 * TurnFlightAction, and the action matches only FlightActionType.Turn.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class TurnAction:MissionActionBase
    {
        /// <summary>
        /// Target yaw in degrees, compared with the copter heading after it is shifted into the
        /// 0–360 range.
        /// </summary>
        private float _yaw;
        /// <summary>
        /// 偏航角
        /// </summary>
        public float Yaw { get => _yaw; set => Set(nameof(Yaw), ref _yaw, value); }

        public TurnAction()
        {
            ActionType = FlightActionType.Turn;
        }

        public async override Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            // The result starts as Failed, so four passes without reaching the target return
            // Failed.
            var returnResult = WorkResult.Failed;

            LogHelper.MainLog.Debug("开始转到偏航角：" + Yaw);

            // There are at most four attempts, with up to 3.2 s of waiting in total.
            for (int i = 4; i > 0; i--)
            {
                if (cancelToken.IsCancellationRequested)
                {
                    LogHelper.MainLog.Debug("转角过程中取消了转向");
                    returnResult = WorkResult.Canceled;
                    break;
                }

                await copter.SetMobileControlAsync(null, null, null, null, null, null, null, null, Yaw);

                // Cancellation during this delay makes Task.Delay throw, so that path ends with an
                // exception instead of returning Canceled.
                await Task.Delay(800, cancelToken.Token);

                if (CheckIfEndCondition(copter))
                {
                    LogHelper.MainLog.Debug("判断到达目标偏航角：" + Yaw);
                    returnResult = WorkResult.Succeed;
                    break;
                }
            }

            return returnResult;
        }

        private bool CheckIfEndCondition(ICopter copter)
        {
            var yaw = copter.Yaw;
            // Negative headings are moved into 0–360. For example, -90 becomes 270.
            if (yaw < 0)
            {
                yaw += 360;
            }

            // A target of 0 needs a wrapped window, so headings of 358 or 1 both match.
            if (_yaw == 0)
            {
                return yaw > 357 || yaw < 3;
            }

            // For other targets the window is open on both ends. A target of 90 accepts headings
            // strictly between 87 and 93.
            return yaw > _yaw - 3 && yaw < _yaw + 3;
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // Only a TurnFlightAction receives the value, and other flight action types are
            // ignored.
            if (flightAction is TurnFlightAction turnFlight)
            {
                turnFlight.Yaw = Yaw;
            }
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            if (flightAction is TurnFlightAction turnFlight)
            {
                this.Yaw = turnFlight.Yaw;
            }
        }
        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.Turn;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return false;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new TurnFlightAction();
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.Turn;
        }
    }
}
