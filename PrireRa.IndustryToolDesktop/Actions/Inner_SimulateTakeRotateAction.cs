/*
 * Makes the copter hover, waits five seconds, yaws to 90 and then 180 with a five-second gap, and
 * finally turns toward the next waypoint when one follows. Like the camera-time action, it matches
 * no flight type or command and always reports success.
 */
using PrireRa.Copters;
using PrireRa.CommercialServices.Models;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class Inner_SimulateTakeRotateAction : MissionActionBase
    {
        public Inner_SimulateTakeRotateAction()
        {
            ActionType = (FlightActionType)(-1);
        }

        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            await copter.HoverAsync();
            await Task.Delay(5000);
            // Each fixed delay gives the turn time to finish before the next yaw command is sent.
            await copter.SetMobileControlAsync(yaw: 90);
            await Task.Delay(5000);
            await copter.SetMobileControlAsync(yaw: 180);

            await MakeYawPointToNextWaypointIfNecessary(copter, nextMissionOrAction);

            return WorkResult.Succeed;
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return false;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return false;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return null;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return (FlightActionType)(-1);
        }
    }
}
