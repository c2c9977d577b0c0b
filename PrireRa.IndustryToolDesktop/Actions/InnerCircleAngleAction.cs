/*
 * Extends the go-to mapping with a clockwise flag and identifies itself by the action type value
 * -5 and the TurnCircleByPointWeb command instead of the go-to ones. Copying runs the base go-to
 * field mapping first, then adds IsClockwise when the flight action is an
 * InnerCircleAngleFlightAction and the mission is a MissionEx.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class InnerCircleAngleAction : GoToAction, IInnerAction
    {
        public InnerCircleAngleAction()
        {
            // The constructor, CheckIfMatchedFlightActionType and ReturnMatchedFlightActionType
            // all use -5, so change them together.
            ActionType = (FlightActionType)(-5);
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return (int)type == -5;
        }
        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new InnerCircleAngleFlightAction();
        }
        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return (FlightActionType)(-5);
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return command == FlightCommand.TurnCircleByPointWeb;
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // The base copy applies its own type checks to the arguments, and IsClockwise is
            // handled separately below.
            base.SetValueByFlightAction(flightAction, mission);

            if (flightAction is InnerCircleAngleFlightAction innerCircleAngleFlightAction)
            {
                if (mission is MissionEx missionEx)
                {
                    missionEx.IsClockwise = innerCircleAngleFlightAction.IsClockwise;
                }
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            base.CopyValueToFlightAction(flightAction, mission);

            if (flightAction is InnerCircleAngleFlightAction innerCircleAngleFlightAction)
            {
                if (mission is MissionEx missionEx)
                {
                    innerCircleAngleFlightAction.IsClockwise = missionEx.IsClockwise;
                }
            }
        }

        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.TurnCircleByPointWeb;
        }
    }
}
