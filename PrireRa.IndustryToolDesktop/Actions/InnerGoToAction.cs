/*
 * Reuses the go-to field mapping and waypoint command unchanged, differing only in its action type
 * value -4 and in creating an InnerGoToFlightAction.
 */
using PrireRa.CommercialServices.Models;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class InnerGoToAction : GoToAction, IInnerAction
    {
        public InnerGoToAction()
        {
            // Matched by the -4 checks below, which must stay equal to this value.
            ActionType = (FlightActionType)(-4);
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return (int)type == -4;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new InnerGoToFlightAction();
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return (FlightActionType)(-4);
        }
    }
}
