/*
 * Binds the GoTo behaviour to the SGoTo action type and the GotoUserDefinedSpecialPoint command.
 * Matching items are rebuilt as SGoToFlightAction objects.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;

namespace PrireRa.IndustryToolDesktop.Actions
{
	public class SGoToAction : GoToAction
	{
		public SGoToAction()
		{
			base.ActionType = FlightActionType.SGoTo;
		}

		public override bool CheckIfMatchedFlightActionType(FlightActionType type)
		{
			return type == FlightActionType.SGoTo;
		}

		public override bool CheckIfMatchedFlightCommand(FlightCommand command)
		{
			return command == FlightCommand.GotoUserDefinedSpecialPoint;
		}

		public override FlightActionBase ReturnNewMatchedFlightAction()
		{
			return new SGoToFlightAction();
		}

		public override FlightCommand? ReturnMatchedFlightCommandType()
		{
			return FlightCommand.GotoUserDefinedSpecialPoint;
		}

		public override FlightActionType ReturnMatchedFlightActionType()
		{
			return FlightActionType.SGoTo;
		}
	}
}
