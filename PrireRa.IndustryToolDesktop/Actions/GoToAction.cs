/*
 * Maps a go-to-waypoint map mission to and from its flight action and states which flight action
 * type and flight command it corresponds to. SetValueByFlightAction fills a MissionEx from a
 * GoToFlightAction, and CopyValueToFlightAction copies the same fields back. Each does nothing
 * unless both arguments have those concrete types. Subclasses override the type matching and
 * extend the copying.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class GoToAction : DoneAccordingToMissionSeqActionBase, IShowedOnMapAction, IMouseMovableAction
    {
        public GoToAction()
        {
            // Sets the type tag that the matching methods below also use; subclasses overwrite it
            // in their own constructors.
            ActionType = FlightActionType.GoTo;
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            if (flightAction is GoToFlightAction goTo)
            {
                if (mission is MissionEx missionEx)
                {
                    missionEx.Latitude = goTo.Latitude;
                    missionEx.Longitude = goTo.Longitude;
                    missionEx.Altitude = goTo.Altitude;
                    missionEx.Param1 = goTo.Param1;
                    missionEx.Param2 = goTo.Param2;
                    missionEx.Param3 = goTo.Param3;
                    missionEx.IsSetYaw = goTo.IsSetYaw;
                    missionEx.IsSetCameraAngle = goTo.IsSetCameraAngle;
                    missionEx.Yaw = goTo.Yaw;
                    missionEx.CameraAngle = goTo.CameraAngle;

                    // Tests the flag just copied from the flight action, so heading params 1 and 2
                    // move only when yaw is set. Otherwise the mission keeps the values it already
                    // had.
                    if (missionEx.IsSetYaw)
                    {
                        missionEx.SetHeadParam1 = goTo.SetHeadMissionParam1;
                        missionEx.SetHeadParam2 = goTo.SetHeadMissionParam2;
                    }

                    // Camera angle follows the same rule: params 3 and 4 move only when
                    // IsSetCameraAngle is true.
                    if (missionEx.IsSetCameraAngle)
                    {
                        missionEx.SetHeadParam3 = goTo.SetHeadMissionParam3;
                        missionEx.SetHeadParam4 = goTo.SetHeadMissionParam4;
                    }
                }
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            if (flightAction is GoToFlightAction goTo)
            {
                if (mission is MissionEx missionEx)
                {
                    goTo.Latitude = missionEx.Latitude;
                    goTo.Longitude = missionEx.Longitude;
                    goTo.Altitude = missionEx.Altitude;
                    goTo.Param1 = missionEx.Param1;
                    goTo.Param2 = missionEx.Param2;
                    goTo.Param3 = missionEx.Param3;
                    goTo.IsSetYaw = missionEx.IsSetYaw;
                    goTo.IsSetCameraAngle = missionEx.IsSetCameraAngle;
                    goTo.Yaw = missionEx.Yaw;
                    goTo.CameraAngle = missionEx.CameraAngle;

                    // Mirrors the read direction, so a round trip carries the heading params only
                    // for the features that are enabled.
                    if (missionEx.IsSetYaw)
                    {
                        goTo.SetHeadMissionParam1 = missionEx.SetHeadParam1;
                        goTo.SetHeadMissionParam2 = missionEx.SetHeadParam2;
                    }

                    if (missionEx.IsSetCameraAngle)
                    {
                        goTo.SetHeadMissionParam3 = missionEx.SetHeadParam3;
                        goTo.SetHeadMissionParam4 = missionEx.SetHeadParam4;
                    }
                }
            }
        }

        /// <summary>
        /// Must agree with the constructor and ReturnMatchedFlightActionType for lookups by action
        /// type to round-trip.
        /// </summary>
        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.GoTo;
        }

        /// <summary>
        /// Pairs with ReturnMatchedFlightCommandType so that a mission recognized by its flight
        /// command maps back to the same command.
        /// </summary>
        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return command == FlightCommand.GotoWayPoint;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new GoToFlightAction();
        }

        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.GotoWayPoint;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.GoTo;
        }
    }
}
