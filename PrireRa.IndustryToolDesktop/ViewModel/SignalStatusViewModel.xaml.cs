/*
 * Drives a status bar: it shows Wi-Fi state and signal quality, battery percentage and a clock
 * that updates every second. Two notification managers raise events, and the handlers copy the
 * event values into bindable properties. A one-second timer refreshes CurrentTime. Nothing starts
 * until ViewLoadCommand runs, and that command starts the managers and the timer only once. A
 * change to Disconnected opens a popup and sends a messenger notice. A reconnect within 10 seconds
 * of the last disconnect sends a second notice. Dispose detaches the handlers and releases the
 * managers and the timer.
 */
using System;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using PrireRa.IndustryToolDesktop.Managers;
using System.Timers;
using GalaSoft.MvvmLight;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class SignalStatusViewModel : ViewModelBase
    {
        #region Fields

        private readonly Timer _timer;
        private WirelessConnectStatus _WifiConnectStatus;
        private uint _WifiSignalQuality;
        private readonly WifiNotifyManager _wifiNotifyMgr;
        private readonly PowerNotifyManager _powerNofityMgr;
        private int _BatteryRemainPercent;
        /// <summary>
        /// Set after the first view load, so repeated Loaded events do not call Init again or
        /// restart the timer.
        /// </summary>
        private bool _isInited;
        private DateTime _CurrentTime;
        private bool _IsOpenDisconnectedPopup;

        #endregion

        #region Properties

        public WirelessConnectStatus WifiConnectStatus
        {
            get
            {
                return _WifiConnectStatus;
            }
            set
            {
                // Set returns true only when the value actually changes, so the popup and the
                // messages fire on transitions and not on repeated identical reports.
                if (Set<WirelessConnectStatus>(() => WifiConnectStatus, ref _WifiConnectStatus, value))
                {
                    if (_WifiConnectStatus == WirelessConnectStatus.Disconnected)
                    {
                        IsOpenDisconnectedPopup = true;
                        MessengerInstance.Send(new WifiDisconnectedMvvmMsg());
                    }

                    //Disconnect中途断又连上，并且小于10秒
                    if (_WifiConnectStatus == WirelessConnectStatus.Connected)
                    {
                        // Example: a disconnect at 12:00:00 followed by a reconnect at 12:00:07
                        // gives 7 seconds, which is under 10, so the reconnect message is sent.
                        // Before any disconnect has happened, _preDisconnectedTime is
                        // DateTime.MinValue, so the difference is huge and no message is sent.
                        if ((DateTime.Now - _preDisconnectedTime).TotalSeconds < 10)
                        {
                            MessengerInstance.Send(new WifiReconnectedIn5SecondsMvvmMsg());
                        }
                    }
                    else if (_WifiConnectStatus == WirelessConnectStatus.Disconnected)
                    {
                        _preDisconnectedTime = DateTime.Now;
                    }
                }
            }
        }

        public uint WifiSignalQuality
        {
            get
            {
                return _WifiSignalQuality;
            }
            set
            {
                Set<uint>(() => WifiSignalQuality, ref _WifiSignalQuality, value);
            }
        }


        public int BatteryRemainPercent
        {
            get
            {
                return _BatteryRemainPercent;
            }
            set
            {
                Set<int>(() => BatteryRemainPercent, ref _BatteryRemainPercent, value);
            }
        }



        public DateTime CurrentTime
        {
            get
            {
                return _CurrentTime;
            }
            set
            {
                Set<DateTime>(() => CurrentTime, ref _CurrentTime, value);
            }
        }

        public bool IsOpenDisconnectedPopup
        {
            get
            {
                return _IsOpenDisconnectedPopup;
            }
            // HiddenPopupCommand clears this from the UI, and it is set to true only on a
            // transition to Disconnected.
            protected set
            {
                Set<bool>(() => IsOpenDisconnectedPopup, ref _IsOpenDisconnectedPopup, value);
            }
        }
        
        #endregion

        #region Commands

        public ICommand ViewLoadCommand
        {
            get
            {
                // The command is created on first access and then cached, so every binding gets
                // the same instance.
                return _ViewLoadCommand ?? (_ViewLoadCommand = new RelayCommand(() =>
                {
                    if (!_isInited)
                    {
                        _wifiNotifyMgr.Init();
                        _powerNofityMgr.Init();
                        _timer.Start();
                        _isInited = true;
                    }
                    
                }));
            }
        }
        private ICommand _ViewLoadCommand;

        public ICommand HiddenPopupCommand
        {
            get
            {
                return _HiddenPopupCommand ?? (_HiddenPopupCommand = new RelayCommand(() =>
                {
                    IsOpenDisconnectedPopup = false;
                }));
            }
        }
        private ICommand _HiddenPopupCommand;
        #endregion

        /// <summary>
        /// Written only when the status becomes Disconnected, and read when the status later
        /// becomes Connected.
        /// </summary>
        private DateTime _preDisconnectedTime;

        #region Contructors

        public SignalStatusViewModel()
        {
            _timer = new Timer();
            _wifiNotifyMgr = new WifiNotifyManager();
            _wifiNotifyMgr.WifiStatusChanged += WifiNotifyMgr_StatusChanged;

            _powerNofityMgr = new PowerNotifyManager();
            _powerNofityMgr.PowerChanged += PowerNofityMgr_PowerChanged;

            // The interval is in milliseconds. The timer is not started here; ViewLoadCommand
            // starts it.
            _timer.Interval = 1000;//1 s
            _timer.Elapsed += Timer_Elapsed;
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            _wifiNotifyMgr.Dispose();
            _wifiNotifyMgr.WifiStatusChanged -= WifiNotifyMgr_StatusChanged;

            _powerNofityMgr.Dispose();
            _powerNofityMgr.PowerChanged -= PowerNofityMgr_PowerChanged;

            _timer.Elapsed -= Timer_Elapsed;
            _timer.Stop();
            _timer.Dispose();
        }

        #endregion

        #region EventHandler

        private void WifiNotifyMgr_StatusChanged(object sender, WifiStatusChangedEventArgs e)
        {
            // Status is assigned before quality, so messages sent from the WifiConnectStatus
            // setter still see the previous signal quality.
            WifiConnectStatus = e.Status;
            WifiSignalQuality = e.WifiSignalQuality;
        }

        private void PowerNofityMgr_PowerChanged(object sender, PowerStatusChangedEventArgs e)
        {
            // Readings above 100 are capped, so 105 becomes 100. Lower values pass through
            // unchanged.
            BatteryRemainPercent = e.Percent > 100 ? 100 : e.Percent;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // With no SynchronizingObject set, System.Timers.Timer raises Elapsed on a thread-pool
            // thread, so this property-changed notification comes from outside the UI thread.
            CurrentTime = DateTime.Now;
        }

        #endregion
    }
}
