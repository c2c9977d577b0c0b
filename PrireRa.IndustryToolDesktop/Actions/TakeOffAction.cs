/*
 * Handles the take-off step of a mission. It copies altitude and four parameters between the
 * take-off flight action model and the map mission, matches the TakeOff type and Takeoff command,
 * and waits in DoWork until the copter has finished this step. DoWork attaches two copter event
 * handlers and stores the next action, then polls until _signal is set or the copter's mission
 * sequence passes this step; the handlers are what set _signal. The handlers are detached in
 * finally, so they come off whether the wait ends normally, is cancelled or throws.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    using FlightMode = PrireRa.Copters.FlightMode;
    public class TakeOffAction : WaypointActionBase, INoFlightRoutDrawingAction
    {
        #region Fields

        /// <summary>
        /// Set by DoWork before waiting and read by Copter_ModeChanged to decide whether hovering
        /// after take-off counts as done.
        /// </summary>
        protected IMissionAction _nextMissionAction;

        #endregion Fields

        #region Constructors

        public TakeOffAction()
        {
            ActionType = FlightActionType.TakeOff;
        }

        #endregion Constructors

        #region Methods

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // The base copy runs first. Take-off fields are then copied only when both objects
            // have the expected concrete types; otherwise only the base values are set.
            base.SetValueByFlightAction(flightAction, mission);

            if (flightAction is TakeOffFlightAction a)
            {
                if (mission is MissionEx m)
                {
                    m.Altitude = a.Altitude;
                    m.Param1 = a.Param1;
                    m.Param2 = a.Param2;
                    m.Param3 = a.Param3;
                    m.Param4 = a.Param4;
                }
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            // Mirrors SetValueByFlightAction in the other direction, copying altitude and the four
            // parameters only when both types match.
            if (flightAction is TakeOffFlightAction a)
            {
                if (mission is MissionEx m)
                {
                    a.Altitude = m.Altitude;
                    a.Param1 = m.Param1;
                    a.Param2 = m.Param2;
                    a.Param3 = m.Param3;
                    a.Param4 = m.Param4;
                }
            }
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type)
        {
            return type == FlightActionType.TakeOff;
        }

        public override bool CheckIfMatchedFlightCommand(FlightCommand command)
        {
            return command == FlightCommand.Takeoff;
        }

        public override FlightActionBase ReturnNewMatchedFlightAction()
        {
            return new TakeOffFlightAction();
        }

        /// <summary>
        /// 这个是为了解决日志没有自动执行指令的时候，可以通过regularinfo中的指令，来判断是否执行了当前任务。
        /// </summary>
        /// <returns></returns>
        public override FlightCommand? ReturnMatchedFlightCommandType()
        {
            return FlightCommand.Takeoff;
        }

        public override FlightActionType ReturnMatchedFlightActionType()
        {
            return FlightActionType.TakeOff;
        }

        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            await base.DoWork(copter, nextMissionOrAction, cancelToken);

            // The handlers are attached before the wait starts, so a sequence or mode change
            // during the wait can set _signal.
            copter.PropertyChanged += Copter_PropertyChanged;
            copter.ModeChanged += Copter_ModeChanged;
            _nextMissionAction = nextMissionOrAction;

            try
            {
                await Task.Run(async () =>
                {
                    // Each pass waits up to 200 ms on _signal and then delays another 200 ms. The
                    // loop ends once the signal is set or CurrentMissionSeq reaches Sequence + 1;
                    // for example, with Sequence 3 it ends when the copter reports 4. A cancelled
                    // token makes Wait or Delay throw instead.
                    while (!_signal.Wait(200, cancelToken.Token) && copter.CurrentMissionSeq < Sequence + 1)
                    {
                        await Task.Delay(200, cancelToken.Token);
                        // Switching to LAND cancels the shared token source, which ends this wait
                        // by exception on the next Wait or Delay. It also cancels any other work
                        // that uses the same source.
                        if (copter.Mode == FlightMode.LAND)
                        {
                            //保险
                            cancelToken.Cancel();
                        }
                    }
                }, cancelToken.Token);

                // Reached only when the loop exits without cancellation.
                return WorkResult.Succeed;
            }
            finally
            {
                // 解除绑定
                copter.PropertyChanged -= Copter_PropertyChanged;
                copter.ModeChanged -= Copter_ModeChanged;
            }
        }

        protected virtual void Copter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var t = sender as ICopter;
            //无人机保持悬停等待下一个命令
            if (t != null)
            {
                // Only a CurrentMissionSeq change to Sequence + 1 or beyond signals; changes to
                // other properties are ignored.
                if (e.PropertyName.Equals(nameof(ICopter.CurrentMissionSeq))
                    && t.CurrentMissionSeq >= Sequence + 1)
                {
                    _signal.Set();
                }
            }
        }

        protected virtual void Copter_ModeChanged(object sender, ValueChangedEventArgs<FlightMode> e)
        {
            var t = sender as ICopter;
            if (t != null)
            {
                // Going from TAKEOFF to hover counts as done only when the next action is not a
                // waypoint action and the copter is still on this step. When a waypoint follows,
                // completion waits for the sequence to move on instead.
                if (e.OldValue == FlightMode.TAKEOFF
                    && e.NewValue == FlightMode.EH_HOVER
                    && !(_nextMissionAction is WaypointActionBase)
                    && t.CurrentMissionSeq == Sequence)
                {
                    _signal.Set();
                }
            }
        }

        #endregion Methods
    }
}
