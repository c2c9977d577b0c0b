/*
 * Sends a PWM-output adjustment to an EH copter as a MAVLink command and waits for the flight
 * controller's acknowledgement, sending again after each timeout. DoWork subscribes
 * InnerCopter_ReceivedCommandAck before sending. The handler stores the ack result and sets the
 * shared reset event, which DoWork waits on, and DoWork unsubscribes in a finally block. The
 * channel, the enable flag and two pulse-width/duration pairs are bindable properties.
 * SetValueByFlightAction and CopyValueToFlightAction copy them from and to an
 * AdjustPwmFlightAction.
 */
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.Protocols.MAVLink;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Actions
{
    /// <summary>
    /// PWM 输出调节
    /// </summary>
    public class AdjustPwmAction : MissionActionBase, INoFlightRoutDrawingAction
    {
        /// <summary>
        /// Reset at the start of DoWork and set from the ack event; _result is written before Set,
        /// so DoWork reads it only after a successful Wait.
        /// </summary>
        private readonly ManualResetEventSlim _gotAckSignal;
        private MAV_RESULT _result;
        private int _channelNo;
        private bool _isEnabled;
        private int _pulseWidth1;
        private int _lastSeconds1;
        private int _pulseWidth2;
        private int _lastSeconds2;

        public int ChannelNo
        {
            get => _channelNo;
            set => Set(nameof(ChannelNo), ref _channelNo, value);
        }
        public bool IsEnabled
        {
            get => _isEnabled;
            set => Set(nameof(IsEnabled), ref _isEnabled, value);
        }

        public int PulseWidth1
        {
            get => _pulseWidth1;
            set => Set(nameof(PulseWidth1), ref _pulseWidth1, value);
        }

        public int LastSeconds1
        {
            get => _lastSeconds1;
            set => Set(nameof(LastSeconds1), ref _lastSeconds1, value);
        }

        public int PulseWidth2
        {
            get => _pulseWidth2;
            set => Set(nameof(PulseWidth2), ref _pulseWidth2, value);
        }

        public int LastSeconds2
        {
            get => _lastSeconds2;
            set => Set(nameof(LastSeconds2), ref _lastSeconds2, value);
        }

        /// <summary>
        /// Returns Failed without sending anything when the copter is not an EHCopter. Otherwise
        /// the command is sent up to six times, and each send waits 3 s for an ack; a timeout leads
        /// to another send. The first matching ack ends the loop: ACCEPTED gives Succeed, and any
        /// other result gives Failed. Six timeouts in a row leave Failed.
        /// </summary>
        public override async Task<WorkResult> DoWork(ICopter copter, IMissionAction nextMissionOrAction, CancellationTokenSource cancelToken)
        {
            var result = WorkResult.Failed;
            if (copter is EHCopter ehCopter)
            {
                // Clears any signal left from a previous run, so a stale ack cannot satisfy the
                // first wait.
                _gotAckSignal.Reset();
                var innerCopter = ehCopter.InternalCopter;
                // Subscribed before the first send so that an ack arriving quickly is not missed.
                innerCopter.ReceivedCommandAck += InnerCopter_ReceivedCommandAck;

                try
                {
                    // up to 5 times retry
                    for (var i = 6; i > 0; i--)
                    {
                        // Parameters in order: channel, a 1/0 enable flag, the first pulse width
                        // and duration, the second pulse width and duration, then 0.
                        await innerCopter.DoCommandAsync(MAV_CMD.DO_LAND_START, ChannelNo,
                            IsEnabled ? 1 : 0, PulseWidth1, LastSeconds1, PulseWidth2, LastSeconds2, 0);
                        // Throws OperationCanceledException if the token is cancelled; the finally
                        // block still unsubscribes the handler.
                        if (_gotAckSignal.Wait(3000, cancelToken.Token))
                        {
                            if (_result == MAV_RESULT.ACCEPTED)
                            {
                                LogHelper.MainLog.Debug(string.Format("{0} accepted", MAV_CMD.DO_LAND_START));
                                result = WorkResult.Succeed;
                                break;
                            }

                            LogHelper.MainLog.Debug(string.Format("{0} not accepted: {1}", MAV_CMD.DO_LAND_START, _result));
                            result = WorkResult.Failed;
                            break;
                        }
                    }

                    // Runs after the loop whatever the result, turning the nose toward the next
                    // waypoint when needed.
                    await MakeYawPointToNextWaypointIfNecessary(copter, nextMissionOrAction);
                }
                finally
                {
                    innerCopter.ReceivedCommandAck -= InnerCopter_ReceivedCommandAck;
                }
            }

            return result;
        }

        public override void SetValueByFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            if (flightAction is AdjustPwmFlightAction action)
            {
                PulseWidth1 = action.PulseWidth1;
                LastSeconds1 = action.LastSeconds1;
                PulseWidth2 = action.PulseWidth2;
                LastSeconds2 = action.LastSeconds2;
                IsEnabled = action.IsEnabled;
                ChannelNo = action.ChannelNo;
            }
        }

        public override void CopyValueToFlightAction(FlightActionBase flightAction, IMissionOnMap mission)
        {
            if (flightAction is AdjustPwmFlightAction action)
            {
                action.PulseWidth1 = PulseWidth1;
                action.LastSeconds1 = LastSeconds1;
                action.PulseWidth2 = PulseWidth2;
                action.LastSeconds2 = LastSeconds2;
                action.IsEnabled = IsEnabled;
                action.ChannelNo = ChannelNo;
            }
        }

        /// <summary>
        /// Filters by command so that acks for other commands on the same copter do not wake the
        /// wait.
        /// </summary>
        private void InnerCopter_ReceivedCommandAck(object sender, PrireraCopter.CommandAckEventArgs e)
        {
            if (e.Command == MAV_CMD.DO_LAND_START)
            {
                _result = e.Result;
                _gotAckSignal.Set();
            }
        }

        public override bool CheckIfMatchedFlightActionType(FlightActionType type) => type == FlightActionType.AdjustPwm;

        public override bool CheckIfMatchedFlightCommand(FlightCommand command) => false;

        public override FlightActionBase ReturnNewMatchedFlightAction() => new AdjustPwmFlightAction();

        public override FlightActionType ReturnMatchedFlightActionType() => FlightActionType.AdjustPwm;

        public AdjustPwmAction()
        {
            _gotAckSignal = new ManualResetEventSlim(false);
            // Defaults are channel 9 and both pulse widths 800, with both durations 0 and the
            // output disabled.
            _channelNo = 9;
            _pulseWidth1 = 800;
            _pulseWidth2 = 800;
        }
    }
}
