/*
 * Carries a head-setting step between its flight action and a map mission by copying the four
 * generic parameters Param1 to Param4 unchanged in each direction. It is matched both by the
 * SetHead action type and by the DJIXiaoZhi command, so it can be built from either. Execution
 * comes from DoneAccordingToMissionSeqActionBase, as this class does not override DoWork.
 */
using PrireRa.CommercialServices.Models;

using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class SetHeadAction : DoneAccordingToMissionSeqActionBase, IInnerAction,INoFlightRoutDrawingAction
    {
        public SetHeadAction() : base()
        {
            ActionType = FlightActionType.SetHead;
        }


        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.SetHead;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return command == FlightCommand.DJIXiaoZhi;
        }



        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new SetHeadFlightAction();
        }

        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.DJIXiaoZhi;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.SetHead;
        }

        /// <summary>
        /// No field is renamed or scaled, so values taken from the action here come back identical
        /// through CopyValueToFlightAction.
        /// </summary>
        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // An action that is not a SetHeadFlightAction, or a mission that is not a MissionEx,
            // is ignored without error.
            if (flightAction is SetHeadFlightAction m2v_flightAction && mission is MissionEx targetMission)
            {
                targetMission.Param1 = m2v_flightAction.Param1;
                targetMission.Param2 = m2v_flightAction.Param2;
                targetMission.Param3 = m2v_flightAction.Param3;
                targetMission.Param4 = m2v_flightAction.Param4;
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            if (flightAction is SetHeadFlightAction m2v_flightAction && mission is MissionEx targetMission)
            {
                m2v_flightAction.Param1 = targetMission.Param1;
                m2v_flightAction.Param2 = targetMission.Param2;
                m2v_flightAction.Param3 = targetMission.Param3;
                m2v_flightAction.Param4 = targetMission.Param4;
            }
        }

    }
}
