/*
 * Completes a landing step by waiting until the copter reports it is disarmed while still in LAND
 * mode. DoWork subscribes to the copter's PropertyChanged, and the handler sets _signal when that
 * state appears. A background loop waits on that signal or on cancellation and turns the outcome
 * into Succeed or Canceled. The matcher overrides tie this action to FlightActionType.Land and
 * FlightCommand.Land, and new flight actions are built as LandFlightAction.
 */
using PrireRa.Copters;
using PrireRa.CommercialServices.Models;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    using FlightMode = PrireRa.Copters.FlightMode;
    public class LandAction : WaypointActionBase, INoFlightRoutDrawingAction
    {
        public LandAction()
        {
            ActionType = FlightActionType.Land;
        }

        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            // Subscribes before waiting so a disarm that occurs during the wait is not missed. The
            // finally block unsubscribes on every exit path.
            copter.PropertyChanged += Copter_PropertyChanged;

            try
            {
                WorkResult result = WorkResult.Failed;
                // The blocking WaitAny loop runs on a pool thread, so the caller awaits it without
                // blocking.
                await Task.Run(() =>
                {
                    int rtn;
                    do
                    {
                        // Index 0 means cancel and index 1 means landed. A 200 ms timeout returns
                        // WaitHandle.WaitTimeout and loops again. If both handles are set, WaitAny
                        // reports the lower index, so cancellation wins.
                        rtn = WaitHandle.WaitAny(new[] { cancelToken.Token.WaitHandle, _signal.WaitHandle }, 200);
                        if (rtn == 0 /* cancel*/)
                        {
                            result = WorkResult.Canceled;
                            return;
                        }
                    } while (rtn != 1);
                    result = WorkResult.Succeed;
                });

                return result;
            }
            finally
            {
                copter.PropertyChanged -= Copter_PropertyChanged;
            }
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.Land;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return command == FlightCommand.Land;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new LandFlightAction();
        }

        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.Land;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.Land;
        }

        private void Copter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ICopter copter = sender as ICopter;
            if (copter != null)
            {
                if (e.PropertyName == "IsUnlocked")
                {
                    if (!copter.IsUnlocked)
                    {
                        // A disarm outside LAND mode does not complete the action.
                        if (copter.Mode == FlightMode.LAND)
                        {
                            _signal.Set();
                        }
                    }
                }
            }
        }
    }
}
