/*
 * Handles the landing-start step of a mission. It exchanges a position (latitude, longitude,
 * altitude) with a DoLandStartFlightAction through a MissionEx. It reports the DoLandStart action
 * type but the DoGoToAssignedLand flight command. Although it derives from
 * DoneAccordingToMissionSeqActionBase, its own DoWork override returns success at once and does
 * not call the base wait on the copter's mission sequence.
 */
using System.Threading;
using System.Threading.Tasks;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class DoLandStartAction : DoneAccordingToMissionSeqActionBase, INoFlightRoutDrawingAction
    {
        public DoLandStartAction()
        {
            ActionType = FlightActionType.DoLandStart;
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // Only the three coordinates are copied, and the base copy is not called; other flight
            // action or mission types leave the mission untouched.
            var doLandStartAction = flightAction as DoLandStartFlightAction;
            if (doLandStartAction != null)
            {
                var missionEx = mission as MissionEx;
                if (missionEx != null)
                {
                    missionEx.Latitude = doLandStartAction.Latitude;
                    missionEx.Longitude = doLandStartAction.Longitude;
                    missionEx.Altitude = doLandStartAction.Altitude;
                }
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            var doLandStartAction = flightAction as DoLandStartFlightAction;
            if (doLandStartAction != null)
            {
                var missionEx = mission as MissionEx;
                if (missionEx != null)
                {
                    // The same three fields are copied in reverse, so a point stored on the
                    // mission as, say, latitude 30.5 and altitude 50 comes back unchanged.
                    doLandStartAction.Latitude = missionEx.Latitude;
                    doLandStartAction.Longitude = missionEx.Longitude;
                    doLandStartAction.Altitude = missionEx.Altitude;
                }
            }
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.DoLandStart;
        }

        /// <summary>
        /// Command matching and the reported command type both use DoGoToAssignedLand, while the
        /// action type stays DoLandStart, so lookups by command and by action type pair these two
        /// different names.
        /// </summary>
        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return command == FlightCommand.DoGoToAssignedLand;
        }

        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction,
            CancellationTokenSource cancelToken)
        {
            // Returns success without calling the base DoWork, so the base class's sequence-based
            // wait does not run for this step.
            return WorkResult.Succeed;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.DoLandStart;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new DoLandStartFlightAction();
        }

        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.DoGoToAssignedLand;
        }
    }
}
