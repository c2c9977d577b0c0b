/*
 * Defines a throw mission step that maps the Throw action type to ThrowFlightAction, but does no
 * work on the copter when run.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class ThrowAction : MissionActionBase, INoFlightRoutDrawingAction
    {
        #region Constructors

        public ThrowAction()
        {
            ActionType = FlightActionType.Throw;
        }

        #endregion Constructors

        #region Methods

        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            // Returns Failed at once and ignores the copter, the next action and the token. With
            // no await inside, the task completes synchronously.
            return WorkResult.Failed;
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.Throw;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            // No flight command maps to Throw, so this step is never matched from a copter
            // command.
            return false;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new ThrowFlightAction();
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.Throw;
        }

        #endregion Methods
    }
}
