using PrireRa.CommercialServices.Models;
using PrireRa.Copters;

namespace PrireRa.IndustryToolDesktop.Actions
{
	public class SGoToAction : GoToAction
	{
		public SGoToAction()
		{
			base.ActionType = FlightActionType.goto_specified_point_users_defined;
		}

		public override bool CheckIfMatchedFlightActionType(FlightActionType type)
		{
			return type == FlightActionType.goto_specified_point_users_defined;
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
			return FlightActionType.goto_specified_point_users_defined;
		}
	}
}
