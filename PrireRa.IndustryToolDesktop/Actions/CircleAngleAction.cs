/*
 * Drives an arc flight built from a collection of child missions. Field values flow between a
 * CircleAngleFlightAction and a CircleAngleMissionExCollection in both directions, after the base
 * class has done its own mapping, and derived turn values are pushed into the collection's second
 * mission. At run time DoWork walks the collection in order and awaits each child action, so the
 * arc is flown as a chain of ordinary mission actions.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class CircleAngleAction : MissionCollectionActionBase, IShowedOnMapAction
    {
        /// <summary>
        /// Child missions run by DoWork; it stays null when the parameterless constructor is used,
        /// and DoWork then does no flight work.
        /// </summary>
        private readonly MissionExCollectionBase _collcetion;

        public CircleAngleAction()
        {
        }

        public CircleAngleAction(MissionExCollectionBase collection)
        {
            ActionType = FlightActionType.CircleAngle;
            _collcetion = collection;
        }

        /// <summary>
        /// The base copy runs first and the arc fields are then written over it; Raduis on the
        /// mission feeds Radius on the action.
        /// </summary>
        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            base.CopyValueToFlightAction(flightAction, mission);
            if (flightAction is CircleAngleFlightAction m2v_flightAction &&
                mission is CircleAngleMissionExCollection targetMission)
            {
                m2v_flightAction.Latitude = targetMission.Latitude;
                m2v_flightAction.Longitude = targetMission.Longitude;
                m2v_flightAction.Altitude = targetMission.Altitude;
                m2v_flightAction.IsClockwise = targetMission.IsClockwise;
                m2v_flightAction.Angle = targetMission.Angle;
                m2v_flightAction.Radius = targetMission.Raduis;
                m2v_flightAction.StartAngle = targetMission.StartAngle;
            }
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            base.SetValueByFlightAction(flightAction, mission);
            if (flightAction is CircleAngleFlightAction m2v_flightAction &&
                mission is CircleAngleMissionExCollection targetMission)
            {
                // Values are set by property name through reflection, so each name must match the
                // collection's property exactly, including Raduis.
                SetValueByReflection(targetMission, "Latitude", m2v_flightAction.Latitude);
                SetValueByReflection(targetMission, "Longitude", m2v_flightAction.Longitude);
                SetValueByReflection(targetMission, "Raduis", m2v_flightAction.Radius);
                SetValueByReflection(targetMission, "Angle", m2v_flightAction.Angle);
                SetValueByReflection(targetMission, "StartAngle", m2v_flightAction.StartAngle);
                SetValueByReflection(targetMission, "IsClockwise", m2v_flightAction.IsClockwise);
                // The second child mission carries the turn: Param1 gets half the arc angle and
                // Param3 the radius, signed by direction. With Angle 90, Radius 20 and IsClockwise
                // 1, Param1 becomes 45 and Param3 becomes -20; with IsClockwise 0, Param3 stays
                // 20. A collection with fewer than two missions skips this step.
                if (targetMission.Count >= 2)
                {
                    var secMission = targetMission[1];
                    if (secMission != null)
                    {
                        secMission.Param1 = m2v_flightAction.Angle / 2;
                        secMission.Param3 = m2v_flightAction.Radius * (m2v_flightAction.IsClockwise == 0 ? 1 : -1);
                    }
                }

                // Altitude is assigned directly rather than by reflection, after the second
                // mission has been updated.
                targetMission.Altitude = m2v_flightAction.Altitude;
            }
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.CircleAngle;
        }

        /// <summary>
        /// Never matched by a command, so a lookup by command cannot pick this action; it is found
        /// by action type only.
        /// </summary>
        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return false;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new CircleAngleFlightAction();
        }

        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.扇形飞行;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.CircleAngle;
        }

        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction,
            CancellationTokenSource cancelToken)
        {
            // Each child is awaited before the next starts, and each receives the following
            // child's action as its next action; missions that are null or have no action are
            // skipped. Results of the child runs are not inspected.
            if (_collcetion != null)
            {
                for (var i = 0; i < _collcetion.Count; i++)
                {
                    var mission = _collcetion[i];
                    if (mission != null && mission.Action != null)
                    {
                        IMissionAction nextMissionAction;
                        //如果不是最后一个
                        if (i < _collcetion.Count - 1)
                        {
                            nextMissionAction = _collcetion[i + 1].Action;
                        }
                        else
                        {
                            // The last child is handed the action that follows this whole
                            // collection.
                            nextMissionAction = nextMissionOrAction;
                        }

                        await mission.Action.DoWork(copter, nextMissionAction, cancelToken);
                    }
                }

                return WorkResult.Succeed;
            }
            else
            {
                return WorkResult.Succeed;
            }
        }
    }
}
