/*
 * Lets the user pick a serial port and start or stop a DGPS (RTK) link through a DGPSConnector,
 * and exposes the connection state for binding. The port list is filled from
 * SystemEnvir.GetComList at construction. USBPluginMonitor arrival and removal events then keep it
 * current. Incoming DGPS data marks the link as receiving, and while IsEnabledDPGS is set each
 * packet is rebroadcast on the MVVM Light messenger. A main-window-closing message calls Dispose,
 * which unhooks the handlers registered here and stops the connector if it is still connected.
 */
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Collections.ObjectModel;

using System.Diagnostics;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class SDInfo
    {
        public SDCardStatus Status { get; set; }
        public byte PercentInUsed { get; set; }
        public ushort Capacity { get; set; }
    }
    public class RTKConfigViewModel : ViewModelBase
    {
        #region 字段定义区


        private String _SelectedCOMPort;

        /// <summary>
        /// Owned by this view model: it is created in the constructor and stopped in Dispose while
        /// connected.
        /// </summary>
        private readonly DGPSConnector _dgpsConnector;

        /// <summary>
        /// This is a shared SimpleIoc instance, so Dispose must unsubscribe, or the monitor's event
        /// keeps this view model referenced.
        /// </summary>
        private readonly USBPluginMonitor _usbMonitor;

        private bool _IsConnecting;
        private bool _IsConnected;
        private bool _IsEnabledDGPS;
        private bool _IsRecievingData;

        private readonly ObservableCollection<String> _COMPorts = new ObservableCollection<string>();

        private ICommand _ConnectRTKCommand;

        private ICommand _DisconnectRTKCommand;

        #endregion

        #region 属性定义区

        public ObservableCollection<String> COMPorts => _COMPorts;

        public String SelectedCOMPort
        {
            get { return this._SelectedCOMPort; }
            set { base.Set<String>(() => this.SelectedCOMPort, ref this._SelectedCOMPort, value); }
        }

        public bool IsConnecting
        {
            get { return this._IsConnecting; }
            set { base.Set<bool>(() => this.IsConnecting, ref this._IsConnecting, value); }
        }

        public bool IsConnected
        {
            get { return this._IsConnected; }
            set { base.Set<bool>(() => this.IsConnected, ref this._IsConnected, value); }
        }

        public bool IsEnabledDPGS
        {
            get { return this._IsEnabledDGPS; }
            set { base.Set<bool>(() => this.IsEnabledDPGS, ref this._IsEnabledDGPS, value); }
        }

        public bool IsReceivingData
        {
            get { return this._IsRecievingData; }
            set { base.Set<bool>(() => this.IsReceivingData, ref this._IsRecievingData, value); }
        }

        #endregion

        #region 构造函数

        public RTKConfigViewModel()
        {
            this._dgpsConnector = new DGPSConnector();

            // Closing the main window is the path that calls Dispose and releases the
            // subscriptions made below.
            this.MessengerInstance.Register<MainWindowClosingMvvmMsg>(this, (e) => this.OnMainWindowClosing(e));

            // Uses this view model as the lock object, so WPF bindings can observe COMPorts
            // changes that may be raised outside the UI thread.
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(this.COMPorts, this);
            this._usbMonitor = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<USBPluginMonitor>();
            this._usbMonitor.USBDriveStateChanged += _usbMonitor_USBDriveStateChanged;

            this._dgpsConnector.GotDGPSData += _dgpsConnector_GotDGPSData;
            this._dgpsConnector.LostDGPSData += _dgpsConnector_LostDGPSData;
            List<String> tempLists = new List<String>();
            SystemEnvir.GetComList(tempLists);
            int index = 0;
            // COMPorts is still empty here, so the Any check only drops repeats within tempLists,
            // and index keeps their order: COM3, COM1, COM3 becomes COM3, COM1.
            foreach (var item in tempLists)
            {
                if (!this.COMPorts.Any(x => x == item))
                {
                    this.COMPorts.Insert(index++, item);
                }
            }
            // This is null when no ports were found, and ConnectRTKCommand then does nothing until
            // a port arrives or is chosen.
            this.SelectedCOMPort = this.COMPorts.FirstOrDefault();
        }

        #endregion

        #region 公共函数区

        public ICommand ConnectRTKCommand => this._ConnectRTKCommand ?? (this._ConnectRTKCommand = new RelayCommand(async () =>
        {
            LogHelper.MainLog.Debug("连接RTK设备按钮触发");
            // With no port selected, the command returns without touching IsConnecting or
            // IsConnected.
            if (string.IsNullOrEmpty(SelectedCOMPort))
            {
                return;
            }

            // IsConnecting stays true for the whole await. IsConnected takes the boolean result of
            // the start attempt, so a failed start leaves it false.
            this.IsConnecting = true;
            this.IsConnected = await this._dgpsConnector.StartDGPSSyncAsync(this.SelectedCOMPort);

            this.IsConnecting = false;
        }));

        public ICommand DisconnectRTKCommand => this._DisconnectRTKCommand ?? (this._DisconnectRTKCommand = new RelayCommand(() =>
      {
          LogHelper.MainLog.Debug("断开RTK设备按钮触发");
          // Both state flags are reset right after stopping, regardless of any later connector
          // events.
          this._dgpsConnector.StopDGPS();
          this.IsConnected = false;
          this.IsReceivingData = false;
      }));

        public void Dispose()
        {
            this.MessengerInstance.Unregister((ViewModelBase)this);
            System.Windows.Data.BindingOperations.DisableCollectionSynchronization(this.COMPorts);
            this._usbMonitor.USBDriveStateChanged -= this._usbMonitor_USBDriveStateChanged;
            this._dgpsConnector.GotDGPSData -= this._dgpsConnector_GotDGPSData;
            this._dgpsConnector.LostDGPSData -= this._dgpsConnector_LostDGPSData;
            // StopDGPS runs only when the last connect attempt succeeded and no disconnect
            // followed.
            if (this.IsConnected)
            {
                this._dgpsConnector?.StopDGPS();
            }
        }

        #endregion

        #region 私有事件处理函数区

        private void _usbMonitor_USBDriveStateChanged(object sender, USBDriveStateChangedEventArgs e)
        {
            switch (e.ChangedType)
            {
                case DeviceChangedType.Arrival:
                    #region
                    // An arriving port is appended at the end of the list and becomes the
                    // selection only when none is selected yet.
                    this.COMPorts.Add(e.Name);
                    if (string.IsNullOrEmpty(this.SelectedCOMPort))
                    {
                        this.SelectedCOMPort = e.Name;
                    }
                    #endregion
                    break;
                case DeviceChangedType.RevmoveComplete:
                    #region
                    // SelectedCOMPort is left unchanged, even when it names the removed port.
                    this.COMPorts.Remove(e.Name);
                    #endregion
                    break;
                default:
                    break;
            }
        }

        private void _dgpsConnector_GotDGPSData(object sender, DGPSDataEventArgs e)
        {
            this.IsReceivingData = true;

            // IsReceivingData turns true on every packet, but the packet is forwarded as a
            // DGPSDataEventArgs message only while IsEnabledDPGS is on.
            if (this.IsEnabledDPGS)
            {
                this.MessengerInstance.Send(e);
            }
        }

        private void _dgpsConnector_LostDGPSData(object sender, EventArgs e)
        {
            // Only the receiving flag drops; IsConnected stays as it was.
            this.IsReceivingData = false;
        }

        private void OnMainWindowClosing(MainWindowClosingMvvmMsg e)
        {
            this.Dispose();
        }
        #endregion
    }
}
