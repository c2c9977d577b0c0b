/*
 * Defines the take-photo mission step, which inherits its completion check from a base class named
 * for the mission sequence. This class supplies only the TakePhoto matching rules and creates
 * TakePhotoFlightAction.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class TakePhotoAction : DoneAccordingToMissionSeqActionBase, INoFlightRoutDrawingAction
    {
        #region Constructors

        public TakePhotoAction()
        {
            ActionType = FlightActionType.TakePhoto;
        }

        #endregion Constructors

        #region Methods

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.TakePhoto;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            // Matches the combined StopVideoAndTakePhotoNow command, the same value
            // ReturnMatchedFlightCommandType reports, so this step is recognised by that command.
            return command == FlightCommand.StopVideoAndTakePhotoNow;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new TakePhotoFlightAction();
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.TakePhoto;
        }

        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.StopVideoAndTakePhotoNow;
        }

        #endregion Methods
    }
}
