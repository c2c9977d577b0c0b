/*
 * Maps a mission speed-change step between its map-side mission record and a
 * DoChangeSpeedFlightAction, and identifies itself by the DoChangeSpeed action type and flight
 * command. The speed travels through the mission's Param2 slot: SetValueByFlightAction writes it
 * there and CopyValueToFlightAction reads it back. Both act only when the flight action is a
 * DoChangeSpeedFlightAction and the mission is a MissionEx. Running the step does no copter work.
 */
using System.Threading;
using System.Threading.Tasks;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class DoChangeSpeedAction : MissionActionBase, INoFlightRoutDrawingAction
    {
        public float Speed { get; set; }

        /// <summary>
        /// The constructor fixes ActionType so that it agrees with what the matching methods below
        /// report.
        /// </summary>
        public DoChangeSpeedAction()
        {
            ActionType = FlightActionType.DoChangeSpeed;
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // The base copy runs first, then Param2 is overwritten with the speed; for example, a
            // flight action with Speed 5 leaves Param2 at 5.
            base.SetValueByFlightAction(flightAction, mission);

            var doChangeSpeedFlightAction = flightAction as DoChangeSpeedFlightAction;
            if (doChangeSpeedFlightAction != null)
            {
                var missionEx = mission as MissionEx;
                if (missionEx != null)
                {
                    missionEx.Param2 = doChangeSpeedFlightAction.Speed;
                }
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // Reverse of SetValueByFlightAction: Param2 goes back into Speed, so a round trip
            // keeps the value. With any other flight action or mission type, only the base copy
            // happens.
            base.CopyValueToFlightAction(flightAction, mission);

            var doChangeSpeedFlightAction = flightAction as DoChangeSpeedFlightAction;
            if (doChangeSpeedFlightAction != null)
            {
                var missionEx = mission as MissionEx;
                if (missionEx != null)
                {
                    doChangeSpeedFlightAction.Speed = missionEx.Param2;
                }
            }
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.DoChangeSpeed;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return command == FlightCommand.DoChangeSpeed;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.DoChangeSpeed;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new DoChangeSpeedFlightAction();
        }

        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.DoChangeSpeed;
        }

        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction,
            CancellationTokenSource cancelToken)
        {
            // Returns success at once; there is nothing to wait for on the copter in this class.
            return WorkResult.Succeed;
        }
    }
}
