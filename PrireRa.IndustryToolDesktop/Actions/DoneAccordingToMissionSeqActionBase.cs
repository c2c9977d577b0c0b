/*
 * Base for waypoint steps that count as done when the copter's own mission progress moves past
 * them. DoWork first runs the base waypoint work, then hooks the copter's PropertyChanged and
 * ModeChanged events. It then polls an EHCopter every 200 ms on a background task until the shared
 * _signal, a sequence advance, or a GOTO or PREPARETOUSING state ends the wait. The event handlers
 * set _signal from the copter's event threads. The handlers are removed in the finally block, even
 * when the wait is cancelled.
 */
using PrireRa.Copters;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Geography;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public abstract class DoneAccordingToMissionSeqActionBase : WaypointActionBase
    {
        /// <summary>
        /// Holds the next action for the current DoWork run; it is read by Copter_ModeChanged.
        /// </summary>
        protected IMissionAction _nextMissionAction;

        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction,
            CancellationTokenSource cancelToken)
        {
            var result = await base.DoWork(copter, nextMissionOrAction, cancelToken) ;

            copter.PropertyChanged += Copter_PropertyChanged;
            copter.ModeChanged += Copter_ModeChanged;

            _nextMissionAction = nextMissionOrAction;

            try
            {
                await Task.Run(async () =>
                {
                    var testCopter = copter as EHCopter;
                    // A copter that is not an EHCopter skips the loop, so DoWork returns straight
                    // after hooking and unhooking the events.
                    while (testCopter != null)
                    {
                        if (_signal.Wait(200, cancelToken.Token))
                            break;

                        // With Sequence 4, the step counts as done once the copter reports mission
                        // seq 5 or higher.
                        if (copter.CurrentMissionSeq >= Sequence + 1)
                            break;

                        if (testCopter.Mode == FlightMode.GOTO || testCopter.InnerMode == InnerMode.PREPARETOUSING)//悬停或者解锁了很久没起飞
                            break;

                        await Task.Delay(200, cancelToken.Token);
                        // A return-home or home-setting mode cancels the caller's token source.
                        // The next cancelable wait then throws, which leaves DoWork through the
                        // finally block instead of returning success.
                        if (testCopter.Mode == FlightMode.RTL || testCopter.Mode == FlightMode.SIM_RTL
                            || testCopter.Mode == FlightMode.SETTINGHOME)
                        {
                            cancelToken.Cancel();
                        }
                    }
                }, cancelToken.Token);
            }
            finally
            {
                copter.PropertyChanged -= Copter_PropertyChanged;
                copter.ModeChanged -= Copter_ModeChanged;
            }

            return WorkResult.Succeed;
        }
        protected virtual void Copter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var copter = sender as ICopter;
            if (copter != null
                && e.PropertyName.Equals("CurrentMissionSeq"))
            {
                // Uses the same threshold as the polling loop, so whichever notices the advance
                // first releases the wait.
                if (copter.CurrentMissionSeq >= Sequence + 1)
                {
                    _signal.Set();
                }
            }
        }
        
        protected virtual void Copter_ModeChanged(object sender, ValueChangedEventArgs<FlightMode> e)
        {
            var copter = sender as ICopter;
            // Signals only when a landing turns into GOTO at this step, the next action is not a
            // WaypointActionBase (or there is none), and the copter is closer than 5.0 to this
            // step's point as computed by CalcDistance2D.
            if (copter != null
                && e.OldValue == FlightMode.LAND
                && e.NewValue == FlightMode.GOTO
                && (_nextMissionAction as WaypointActionBase) == null
                &&copter.CurrentMissionSeq == Sequence
                && (GeographyUtils.CalcDistance2D(copter.Latitude, copter.Longitude, Latitude, Longitude) < 5.0d))
            {
                //计划未完成，起飞降落仍然能自动走接下来的任务
                _signal.Set();
            }
        }
    }
}
