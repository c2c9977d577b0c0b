/*
 * Stops video recording on a copter as a mission step, built on a camera-ready base class.
 * CheckIfCameraReady decides whether the stop is needed, DoAfterCameraReady sends it, and
 * CheckIfDoSuccessfully confirms it from the copter's reported command and camera status. The
 * matching methods tie the step to the StopVideo action type and its flight action model, and to
 * no flight command.
 */
using System.Threading.Tasks;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class StopVideoAction : CameraReadyActionBase
    {
        #region Constructors

        public StopVideoAction()
        {
            ActionType = FlightActionType.StopVideo;
        }

        #endregion Constructors

        #region Methods

        protected override bool CheckIfDoSuccessfully(ICopter copter)
        {
            // Both conditions must hold: the copter's last camera command is StopRecord and the
            // camera has gone back to Ready. Either one alone counts as not done yet.
            if (copter.CameraCommand == CameraCommand.StopRecord
                && copter.CameraStatus == CameraStatusType.Ready)
            {
                return true;
            }
            return false;
        }

        protected override ReadyResult CheckIfCameraReady(ICopter copter)
        {
            // Any status other than Recording, such as Ready, gives NoNeedToDo.
            if (copter.CameraStatus == CameraStatusType.Recording)
            {
                return ReadyResult.Ready;
            }
            else
            {
                return ReadyResult.NoNeedToDo;
            }
        }

        protected override async Task DoAfterCameraReady(ICopter copter)
        {
            // The size and frame values are sent as bytes along with StopRecord.
            await copter.DoCameraAsync(
                GetSeq(),
                CameraCommand.StopRecord,
                (byte)CameraPictureSizeType.PIC4K,
                (byte)CameraPictureFrameType.fps25);
        }

        #endregion Methods

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.StopVideo;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            // Returns false for every command, so no flight command is ever matched to this step.
            return false;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new StopVideoFlightAction();
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.StopVideo;
        }
    }
}
