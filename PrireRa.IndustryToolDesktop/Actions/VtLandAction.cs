/*
 * Defines a vertical-take-off landing step built on GoToAction and marked as movable with the
 * mouse. It maps the VtLand action type and command to VtLandFlightAction, and copies latitude and
 * longitude between that model and the map mission. With no DoWork override here, running the step
 * uses GoToAction's behaviour.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Actions
{
    //这里不打算监控高度，因为不需要自动下发lan指令。无人机会自动降落。
    public class VtLandAction : GoToAction, IMouseMovableAction
    {
        #region Constructors

        public VtLandAction() : base()
        {
            ActionType = FlightActionType.VtLand;
        }

        #endregion Constructors

        #region Methods

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.VtLand;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return command == FlightCommand.VtLand;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.VtLand;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new VtLandFlightAction();
        }

        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            // The same command that CheckIfMatchedFlightCommand accepts, so both lookups agree on
            // VtLand.
            return FlightCommand.VtLand;
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // The GoTo copy runs first. Latitude and longitude are then overwritten from the
            // VtLand model, but only when both objects have the expected concrete types.
            base.SetValueByFlightAction(flightAction, mission);

            if (flightAction is VtLandFlightAction a)
            {
                if (mission is MissionEx m)
                {
                    m.Latitude = a.Latitude;
                    m.Longitude = a.Longitude;
                }
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // Writes back only latitude and longitude, and only when both types match; otherwise
            // the flight action is left as it was.
            if (flightAction is VtLandFlightAction a)
            {
                if (mission is MissionEx m)
                {
                    a.Latitude = m.Latitude;
                    a.Longitude = m.Longitude;
                }
            }
        }

        #endregion Methods
    }
}
