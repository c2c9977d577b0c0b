/*
 * Provides the shared base for mission steps. Subclasses supply DoWork and the matcher methods
 * that link a step to a FlightActionType or FlightCommand. Reset, RaiseWorkDone and the two
 * value-copy hooks do nothing unless overridden. A helper lets steps turn the copter toward a
 * following GoTo waypoint before they finish.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.Geography;
using GalaSoft.MvvmLight;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public abstract class MissionActionBase : ObservableObject, IMissionAction, IMatcher
    {
        public abstract Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken);
        public abstract bool CheckIfMatchedFlightActionType(FlightActionType type);
        public abstract bool CheckIfMatchedFlightCommand(FlightCommand command);
        public abstract FlightActionBase ReturnNewMatchedFlightAction();
        public abstract FlightActionType ReturnMatchedFlightActionType();



        public FlightActionType ActionType { get; set; }

        public virtual void Reset()
        {
        }

        public virtual void RaiseWorkDone()
        {
        }

        public virtual void SetValueByFlightAction(FlightActionBase flightAction, PrireRa.IndustryToolDesktop.Models.IMissionOnMap mission)
        {
        }

        public virtual void CopyValueToFlightAction(FlightActionBase flightAction, PrireRa.IndustryToolDesktop.Models.IMissionOnMap mission)
        {
        }

        /// <summary>
        /// Does nothing unless the next step is a GoToAction. In that case it yaws toward that
        /// step's position, records the heading as DesiredYaw and waits two seconds for the turn.
        /// </summary>
        protected async Task MakeYawPointToNextWaypointIfNecessary(ICopter copter, IMissionAction nextMissionOrAction)
        {
            GoToAction goto2 = nextMissionOrAction as GoToAction;
            if (nextMissionOrAction is GoToAction)
            {
                double direction = GeographyUtils.CalcDirection2D(copter.Latitude, copter.Longitude, goto2.Latitude, goto2.Longitude);

                // Multiplying by 180/π turns the radian bearing into degrees; for example, π/2
                // becomes 90.
                var yaw = (float)(57.29577951308232 * direction);
                await copter.SetMobileControlAsync(yaw: yaw);
                copter.DesiredYaw = yaw;
                await Task.Delay(2000);
            }
        }
        /// <summary>
        /// Returns null unless overridden, meaning the step has no matching FlightCommand.
        /// </summary>
        public virtual FlightCommand? ReturnMatchedFlightCommandType()
        {
            return null;
        }
    }
}
