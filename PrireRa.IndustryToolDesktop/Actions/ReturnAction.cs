/*
 * Waits, while a mission runs, until the copter has moved past this return item, and maps the
 * Return action type and the ReturnToHome command to a ReturnFlightAction. DoWork subscribes two
 * copter event handlers, then polls the inherited _signal and the copter's mission sequence until
 * one shows the item is done. The handlers only set _signal, so they end the wait without touching
 * the loop. Both handlers are removed in the finally block, including when cancellation throws out
 * of the wait.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
	using FlightMode = PrireRa.Copters.FlightMode;
	public class ReturnAction : WaypointActionBase, INoFlightRoutDrawingAction
	{
		protected IMissionAction _nextMissionAction;

		public ReturnAction()
		{
			base.ActionType = FlightActionType.Return;
		}

		public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
		{
			await base.DoWork(copter, nextMissionOrAction, cancelToken);
			// Handlers are attached before the loop starts so that transitions during the wait can
			// set _signal.
			copter.PropertyChanged += Copter_PropertyChanged;
			copter.ModeChanged += Copter_ModeChanged;
			// Kept for Copter_ModeChanged, which only ends the wait early when the next action is
			// not a waypoint action.
			_nextMissionAction = nextMissionOrAction;
			WorkResult result = WorkResult.Succeed;
			try
			{
				await Task.Run(async delegate
				{
					// Wait is checked first, so a set signal ends the loop at once; otherwise the
					// loop runs until the sequence passes this item, e.g. with Sequence 3 it stops
					// once CurrentMissionSeq reaches 4.
					while (!_signal.Wait(200, cancelToken.Token) && copter.CurrentMissionSeq < Sequence + 1)
					{
						await Task.Delay(50, cancelToken.Token);
						// Exit mode ends the wait and reports Canceled instead of Succeed.
						if (copter.Mode == FlightMode.Exit)
						{
							result = WorkResult.Canceled;
							break;
						}
					}
				});
				return result;
			}
			finally
			{
				copter.PropertyChanged -= Copter_PropertyChanged;
				copter.ModeChanged -= Copter_ModeChanged;
			}
		}

		public override bool CheckIfMatchedFlightActionType(FlightActionType type)
		{
			return type == FlightActionType.Return;
		}

		public override bool CheckIfMatchedFlightCommand(FlightCommand command)
		{
			return command == FlightCommand.ReturnToHome;
		}

		public override FlightActionBase ReturnNewMatchedFlightAction()
		{
			return new ReturnFlightAction();
		}

		public override FlightCommand? ReturnMatchedFlightCommandType()
		{
			return FlightCommand.ReturnToHome;
		}

		public override FlightActionType ReturnMatchedFlightActionType()
		{
			return FlightActionType.Return;
		}

		protected virtual void Copter_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Senders of any other type are ignored.
			CopterImplSharedPart obj = sender as CopterImplSharedPart;
			if (obj != null)
			{
				if (e.PropertyName.Equals("CurrentMissionSeq"))
				{
					if (obj.CurrentMissionSeq >= Sequence + 1)
					{
						_signal.Set();
					}
				}
				else if (e.PropertyName == "InnerMode" && obj.Mode == FlightMode.Work && obj.InnerMode != InnerMode.GotoPointOnMission)
				{
					_signal.Set();
				}
			}
		}

		protected void Copter_ModeChanged(object sender, ValueChangedEventArgs<FlightMode> e)
		{
			ICopter val = sender as ICopter;
			// Fires only on a Work to GotoPoint switch while the copter is still on this item's
			// sequence.
			if (val != null && e.OldValue == FlightMode.Work && e.NewValue == FlightMode.GotoPoint && !(_nextMissionAction is WaypointActionBase) && val.CurrentMissionSeq == Sequence)
			{
				_signal.Set();
			}
		}
	}
}
