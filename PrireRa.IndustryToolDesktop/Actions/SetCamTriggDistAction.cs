/*
 * Maps the SetCamTriggDist action type and command to a SetCamTriggDistFlightAction, and converts
 * between that action's '|'-separated Params text and a MissionEx item's fields.
 * SetValueByFlightAction reads the text into the item, and CopyValueToFlightAction writes the item
 * back in the same field order. Both call the base version first and do nothing more when either
 * object has the wrong type.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using System;
using System.Text;

namespace PrireRa.IndustryToolDesktop.Actions
{
	public class SetCamTriggDistAction : DoneAccordingToMissionSeqActionBase, IInnerAction, INoFlightRoutDrawingAction
	{
		public SetCamTriggDistAction()
		{
			base.ActionType = FlightActionType.SetCamTriggDist;
		}

		public override bool CheckIfMatchedFlightActionType(FlightActionType type)
		{
			return type == FlightActionType.SetCamTriggDist;
		}

		public override FlightActionBase ReturnNewMatchedFlightAction()
		{
			return new SetCamTriggDistFlightAction();
		}

		public override FlightActionType ReturnMatchedFlightActionType()
		{
			return FlightActionType.SetCamTriggDist;
		}

		public override bool CheckIfMatchedFlightCommand(FlightCommand command)
		{
			return command == FlightCommand.SetCamTriggDist;
		}

		public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
		{
			base.SetValueByFlightAction(flightAction, mission);
			SetCamTriggDistFlightAction setCamTriggDistFlightAction = flightAction as SetCamTriggDistFlightAction;
			if (setCamTriggDistFlightAction == null)
			{
				return;
			}
			MissionEx missionEx = mission as MissionEx;
			if (missionEx == null)
			{
				return;
			}
			// A null Params leaves the MissionEx fields as they were.
			string[] array = setCamTriggDistFlightAction.Params?.Split(new char[1]
			{
				'|'
			});
			if (array == null)
			{
				return;
			}
			// Fields are read in the fixed order Param1, Latitude, Longitude, Param3, Param4, and
			// any missing trailing field becomes zero; e.g. "5|30.1|120.2" gives Param1 5,
			// Latitude 30.1, Longitude 120.2, Param3 0 and Param4 0. A field that does not parse
			// throws FormatException.
			int num = 0;
			missionEx.Param1 = ((array.Length > num) ? float.Parse(array[num++]) : 0f);
			missionEx.Latitude = ((array.Length > num) ? double.Parse(array[num++]) : 0.0);
			missionEx.Longitude = ((array.Length > num) ? double.Parse(array[num++]) : 0.0);
			missionEx.Param3 = ((array.Length > num) ? float.Parse(array[num++]) : 0f);
			missionEx.Param4 = ((array.Length > num) ? float.Parse(array[num++]) : 0f);
		}

		public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
		{
			base.CopyValueToFlightAction(flightAction, mission);
			SetCamTriggDistFlightAction setCamTriggDistFlightAction = flightAction as SetCamTriggDistFlightAction;
			if (setCamTriggDistFlightAction == null)
			{
				return;
			}
			MissionEx missionEx = mission as MissionEx;
			if (missionEx == null)
			{
				return;
			}
			// Every field is followed by '|', so splitting this text yields a sixth, empty
			// element, which the reader never reaches because it parses only five. Both sides
			// format and parse with the current culture.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append($"{missionEx.Param1}|");
			stringBuilder.Append($"{missionEx.Latitude}|");
			stringBuilder.Append($"{missionEx.Longitude}|");
			stringBuilder.Append($"{missionEx.Param3}|");
			stringBuilder.Append($"{missionEx.Param4}|");
			setCamTriggDistFlightAction.Params = stringBuilder.ToString();
		}

		public override FlightCommand? ReturnMatchedFlightCommandType()
		{
			return FlightCommand.SetCamTriggDist;
		}
	}
}
