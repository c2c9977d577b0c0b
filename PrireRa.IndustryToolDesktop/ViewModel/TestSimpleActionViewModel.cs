/*
 * Test-flight actions that build a small waypoint route around the copter's current position and
 * send it to be written with automatic execution. TestSimpleActionModel builds two points.
 * Test2SimpleActionModel overrides the execute command to build three and reuses the rest.
 * Executing disables the execute button and subscribes to the copter's ModeChanged event. A mode
 * change to anything other than AUTOTUNE, the cancel command, or any other ClearAndReset call
 * removes the marker, enables the button and unsubscribes; a failed write only enables the button.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using log4net;
using PrireRa.CommercialServices.Models;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    using FlightMode = PrireRa.Copters.FlightMode;
    /// <summary>
    /// Every command and handler here acts only when CopterModel.Copter is an EHCopter; for other
    /// copters they do nothing.
    /// </summary>
    public class TestSimpleActionModel : SimpleWaypointActionViewModelBase
    {
        #region Fields

        /// <summary>
        /// A fixed 20 by 20 red rectangle created at PointLatLng.Empty. ClearAndReset removes it
        /// from the copter's map view.
        /// </summary>
        private readonly WpGMapMarker _marker;

        #endregion

        #region Commands

        private ICommand _ExecuteActionCommand;

        /// <summary>
        /// The command is virtual so that Test2SimpleActionModel can replace the generated route
        /// while keeping the same cancel and reset logic.
        /// </summary>
        public virtual ICommand ExecuteActionCommand
        {
            get
            {
                return _ExecuteActionCommand ?? (_ExecuteActionCommand = new RelayCommand(() =>
                {
                    var copter = CopterModel.Copter as EHCopter;

                    if (copter != null)
                    {
                        IsExecuteButtonEnabled = false;
                        // Each execute adds one ModeChanged subscription; ClearAndReset removes
                        // one.
                        copter.ModeChanged += Copter_ModeChanged;
                        CurrentWayLine.SubItems.Clear();

                        // The first point is the copter's current position and altitude.
                        var me = new MissionEx()
                        {
                                Latitude = copter.Latitude,
                                Longitude = copter.Longitude,
                                Altitude = copter.Altitude,
                                ActionType = (FlightActionType)(-4) ,
                                Command = FlightCommand.Waypoint,
                        };
                        CurrentWayLine.SubItems.Add(me);

                        // The second point is offset 0.001 degrees south and east at the same
                        // altitude. For example, a copter at 30.000, 120.000 gives the points
                        // (30.000, 120.000) and (29.999, 120.001).
                        me = new MissionEx()
                        {
                                Latitude = copter.Latitude - 0.001,
                                Longitude = copter.Longitude + 0.001,
                                Altitude = copter.Altitude,
                                ActionType = (FlightActionType)(-4),
                                Command = FlightCommand.Waypoint,
                        };
                        CurrentWayLine.SubItems.Add(me);
                        // Each point goes through CopyMissionEx into a new WayLine before the
                        // request is sent. The request asks for a hover before writing and for
                        // auto-execution afterwards.
                        var wayLine = new WayLine();
                        foreach (MissionEx item in this.CurrentWayLine.SubItems)
                        {
                            var newMe = CopyMissionEx(item);
                            wayLine.SubItems.Add(newMe);
                        }
                        MessengerInstance.Send(new TryWritingWayLineFromSimpleActionMvvmMsg()
                        {
                            Source = this,
                            TargetCopterModel = CopterModel,
                            Wayline = wayLine,
                            TryHoverBeforeWriting = true,
                            IsDoneThenAutoExecute = true,
                        });

                    }
                }));
            }
        }

        private ICommand _CancleActionCommand;

        public ICommand CancleActionCommand
        {
            get
            {
                // The lambda is async so that a new-FCS copter can be told to hover, and that call
                // awaited, before the reset runs. Older flight controllers are reset without
                // hovering.
                return _CancleActionCommand ?? (_CancleActionCommand = new RelayCommand(async () =>
                {
                    var copter = CopterModel.Copter as PrireRa.Copters.EHCopter;
                    if (copter != null)
                    {
                        if (copter.IsNewFCS)
                        {
                            await copter.HoverAsync();
                        }

                        ClearAndReset();
                    }
                }));
            }
        }

        private ICommand _EnterCommand;
        public ICommand EnterCommand
        {
            get
            {
                // Takes a UIElement parameter that is not used; the command only writes a debug
                // line to the main log.
                return _EnterCommand ?? (_EnterCommand = new RelayCommand<UIElement>
                        (
                            obj =>
                            {
                                LogHelper.MainLog.Debug("asdfasfsadf");
                            }));
            }
        }
        #endregion

        #region Constructors

        public TestSimpleActionModel()
        {
            // Only write results are listened for; Dispose unregisters this instance from every
            // message.
            MessengerInstance.Register<WritedWayLineDoneMvvmMsg>(this, OnWritedWayLineDone);
            _marker = new WpGMapMarker(GMap.NET.PointLatLng.Empty)
            {
                Shape = new Rectangle()
                {
                    Width = 20,
                    Height = 20,
                    Fill = Brushes.Red,
                }
            };
        }

        #endregion

        #region Method

        public override void Dispose()
        {
            base.Dispose();
            MessengerInstance.Unregister(this);
        }

        public override void ClearAndReset()
        {
            // The map cleanup, button re-enable and unsubscription happen only when the copter is
            // an EHCopter.
            var copter = CopterModel.Copter as PrireRa.Copters.EHCopter;
            if (copter != null)
            {
                CopterModel.CopterMapContext.MapView.Markers.Remove(_marker);
                IsExecuteButtonEnabled = true;
                copter.ModeChanged -= Copter_ModeChanged;
            }
        }

        public override void OnLoadUI()
        {
        }

        public override void OnUnloadUI()
        {
        }
        #endregion Methods

        #region Protected Method

        protected void Copter_ModeChanged(object sender, ValueChangedEventArgs<FlightMode> e)
        {
            // Any mode change to something other than AUTOTUNE ends the test and resets the
            // action. A change to AUTOTUNE leaves it running.
            if (e.NewValue != FlightMode.AUTOTUNE)
            {
                ClearAndReset();
            }
        }

        #endregion

        #region Private Method

        private void OnWritedWayLineDone(WritedWayLineDoneMvvmMsg e)
        {
            // Only a failed write for this sender and copter is handled, and only by enabling the
            // button again. A successful write leaves the button disabled until a mode change or
            // cancel resets it.
            if (e.RequestSender == this
                && e.SrcCopterModel == CopterModel
                && e.IsSucceeded != WriteState.Succeed)
            {
                IsExecuteButtonEnabled = true;
            }
        }
        #endregion
    }

    //试飞用架次模式
    public class Test2SimpleActionModel : TestSimpleActionModel
    {
        #region Commands

        private ICommand _ExecuteActionCommand;

        /// <summary>
        /// Has its own backing field, so the base command and this override each cache a separate
        /// RelayCommand.
        /// </summary>
        public override ICommand ExecuteActionCommand
        {
            get
            {
                return _ExecuteActionCommand
                       ?? (_ExecuteActionCommand = new RelayCommand(() =>
                       {
                           var copter = CopterModel.Copter as PrireRa.Copters.EHCopter;

                           if (copter != null)
                           {
                               IsExecuteButtonEnabled = false;
                               copter.ModeChanged += Copter_ModeChanged;
                               CurrentWayLine.SubItems.Clear();

                               // Three points at the copter's altitude. From 30.000, 120.000 they
                               // are (30.000, 120.000), (30.001, 120.001) and (30.002, 120.000):
                               // the route goes out north-east and then comes back to the starting
                               // longitude.
                               var me = new MissionEx()
                               {
                                       Latitude = copter.Latitude,
                                       Longitude = copter.Longitude,
                                       Altitude = copter.Altitude,
                                       ActionType = (FlightActionType)(-4),
                                       Command = FlightCommand.Waypoint,
                               };
                               CurrentWayLine.SubItems.Add(me);

                               me = new MissionEx()
                               {
                                       Latitude = copter.Latitude + 0.001,
                                       Longitude = copter.Longitude + 0.001,
                                       Altitude = copter.Altitude,
                                       ActionType = (FlightActionType)(-4),
                                       Command = FlightCommand.Waypoint,
                               };
                               CurrentWayLine.SubItems.Add(me);
                               me = new MissionEx()
                               {
                                       Latitude = copter.Latitude + 0.002,
                                       Longitude = copter.Longitude,
                                       Altitude = copter.Altitude,
                                       ActionType = (FlightActionType)(-4),
                                       Command = FlightCommand.Waypoint,
                               };
                               CurrentWayLine.SubItems.Add(me);
                               // The rest matches the base command: each point goes through
                               // CopyMissionEx into a new WayLine, and the request asks for a
                               // hover before writing and auto-execution afterwards.
                               var wayLine = new WayLine();
                               foreach (MissionEx item in this.CurrentWayLine.SubItems)
                               {
                                   var newMe = CopyMissionEx(item);
                                   wayLine.SubItems.Add(newMe);
                               }
                               MessengerInstance.Send(new TryWritingWayLineFromSimpleActionMvvmMsg()
                               {
                                       Source = this,
                                       TargetCopterModel = CopterModel,
                                       Wayline = wayLine,
                                       TryHoverBeforeWriting = true,
                                       IsDoneThenAutoExecute = true,
                               });
                           }
                       }));
            }
        }
        #endregion Commands
    }
}
