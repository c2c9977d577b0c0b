/*
 * Ties the DoJump mission step to DoJumpFlightAction. It matches the DoJump action type and flight
 * command, creates the matching flight action, and carries the jump parameters by copying Param1
 * and Param2 one-to-one between the flight action and a MissionEx. DoWork is not overridden, so
 * running the step is whatever WaypointActionBase provides.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class DoJumpAction : WaypointActionBase, INoFlightRoutDrawingAction
    {
        public DoJumpAction()
        {
            ActionType = FlightActionType.DoJump;
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.DoJump;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return command == FlightCommand.DoJump;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.DoJump;
        }

        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.DoJump;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new DoJumpFlightAction();
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // There is no base call here: only Param1 and Param2 move, and nothing happens unless
            // the flight action is a DoJumpFlightAction and the mission is a MissionEx.
            var doJumpAction = flightAction as DoJumpFlightAction;
            if (doJumpAction != null)
            {
                var missionEx = mission as MissionEx;
                if (missionEx != null)
                {
                    missionEx.Param1 = doJumpAction.Param1;
                    missionEx.Param2 = doJumpAction.Param2;
                }
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            var doJumpAction = flightAction as DoJumpFlightAction;
            if (doJumpAction != null)
            {
                var missionEx = mission as MissionEx;
                if (missionEx != null)
                {
                    // Mirror of SetValueByFlightAction, so values set on the mission, for example
                    // Param1 3 and Param2 2, come back unchanged in the flight action.
                    doJumpAction.Param1 = missionEx.Param1;
                    doJumpAction.Param2 = missionEx.Param2;
                }
            }
        }
    }
}
