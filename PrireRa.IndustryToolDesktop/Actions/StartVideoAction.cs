/*
 * Defines the action that starts video recording on a copter, built on the gimbal-angle action
 * base. CheckIfCameraReady reports whether recording is already running, the camera is ready, or
 * it is not ready. DoAfterCameraReady moves the gimbal and then sends the start-record command.
 * CheckIfDoSuccessfully confirms the result. The matching methods tie this action to
 * FlightActionType.StartVideo and StartVideoFlightAction, and it never matches a flight command.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using System;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    /// <summary>
    /// 开始拍视频
    /// </summary>
    public class StartVideoAction : ChangeGimbalAngleActionBase
    {
        public StartVideoAction()
        {
            ActionType = FlightActionType.StartVideo;
        }

        protected override ReadyResult CheckIfCameraReady(ICopter copter)
        {
            // A camera that is already recording reports NoNeedToDo, so the start command is not
            // sent a second time.
            if (copter.CameraStatus == CameraStatusType.Recording)
            {
                return ReadyResult.NoNeedToDo;
            }
            

            if (copter.CameraStatus == CameraStatusType.Ready)
            {
                return ReadyResult.Ready;
            }

            // Any status other than Recording or Ready counts as not ready.
            return ReadyResult.NotReady;
        }

        protected override bool CheckIfDoSuccessfully(ICopter copter)
        {
            // Both the last command sent and the reported status must agree, so a Recording status
            // left over from another command does not count as success.
            return copter.CameraCommand == CameraCommand.StartRecord && copter.CameraStatus == CameraStatusType.Recording;
        }

        protected async override Task DoAfterCameraReady(ICopter copter)
        {
            // The gimbal change is awaited first, so the record command is sent only after that
            // task completes.
            await ChangedDegress(copter, _cancelToken);
            await copter.DoCameraAsync(GetSeq(),CameraCommand.StartRecord);
        }
        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.StartVideo;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return false;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new StartVideoFlightAction();
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.StartVideo;
        }
    }
}
