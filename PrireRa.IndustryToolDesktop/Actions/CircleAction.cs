/*
 * Maps a circle flight action onto a map mission and back, reusing GoToAction for everything it
 * does not override. The type checks report the Circle action type and the Circle command, and
 * ReturnNewMatchedFlightAction hands out a fresh CircleFlightAction for CopyValueToFlightAction to
 * fill. SetValueByFlightAction and CopyValueToFlightAction mirror each other over the same four
 * fields, so a value written one way reads back unchanged the other way.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using log4net;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class CircleAction : GoToAction
    {
        public CircleAction() : base()
        {
            ActionType = FlightActionType.Circle;
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.Circle;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return command == FlightCommand.Circle;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new CircleFlightAction();
        }

        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.Circle;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.Circle;
        }

        /// <summary>
        /// Does nothing unless the action is a CircleFlightAction and the mission a MissionEx; any
        /// other pairing leaves both objects untouched and raises no error.
        /// </summary>
        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            if (flightAction is CircleFlightAction m2v_flightAction && mission is MissionEx targetMission)
            {
                targetMission.Latitude = m2v_flightAction.Latitude;
                targetMission.Longitude = m2v_flightAction.Longitude;
                targetMission.Altitude = m2v_flightAction.Altitude;

                // The turn count is kept in the generic Param1 slot, which CopyValueToFlightAction
                // reads back into TurnsNumber.
                targetMission.Param1 = m2v_flightAction.TurnsNumber;
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            if (flightAction is CircleFlightAction m2v_flightAction && mission is MissionEx targetMission)
            {
                m2v_flightAction.Latitude = targetMission.Latitude;
                m2v_flightAction.Longitude = targetMission.Longitude;
                m2v_flightAction.Altitude = targetMission.Altitude;

                m2v_flightAction.TurnsNumber = targetMission.Param1;
            }
        }

    }
}
