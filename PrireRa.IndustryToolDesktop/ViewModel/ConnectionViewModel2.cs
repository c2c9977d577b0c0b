/*
 * Drives a WPF connection dialog that links the desktop tool to a copter over a serial port, UDP
 * or TCP, pairs it, and closes once the copter answers. The constructor fills Ways with connection
 * choices, and it listens for USB serial ports being plugged in or removed so that list stays
 * current. ConnectCommand builds a connection and wraps it in a copter with ConnectCopter. It then
 * starts a 30-second connect countdown and subscribes to heartbeat and pairing events. A pairing
 * countdown can follow through GoToPairDirectlyCommand or RePairCommand. ConnectStep marks the
 * stage: 0 picks a way, 1 is connecting, 2 is pairing, 3 is finished or timed out.
 */
using PrireRa.Copters;
using PrireRa.Http.Common;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    using Configuration = System.Configuration.Configuration;
    /// <summary>
    /// Bound view model for the connection window; the window reference arrives through
    /// ViewLoadedCommand and must be set before any close, fake-connect or heartbeat path runs.
    /// </summary>
    public class ConnectionViewModel2 : ViewModelBase
    {
        /// <summary>
        /// Context captured in the constructor; RunOnUIThread compares against it to decide whether
        /// work must be marshalled.
        /// </summary>
        private readonly SynchronizationContext _uiContext;

        /// <summary>
        /// Set only after a serial-port connection, so closing the view knows a serial copter may
        /// still need disconnecting.
        /// </summary>
        private bool _isGBOXConnected = false;
        /// <summary>
        /// One-shot guard, reset by ConnectCommand, so only the first heartbeat of an attempt marks
        /// the dialog connected.
        /// </summary>
        private bool _heartbeatFlag = false;
        /// <summary>
        /// Loop condition of the pairing countdown; clearing it, as PairingCompleted and
        /// StopPairing do, ends that loop early.
        /// </summary>
        private bool _isPairing = false;
        /// <summary>
        /// One-shot guard, reset by ConnectCommand, so a pairing-completed event is handled once
        /// per attempt.
        /// </summary>
        private bool _pairFlag = false;

        /// <summary>
        /// 连接状态
        /// </summary>
        private bool _IsConnected = false;

        /// <summary>
        /// 正在连接中...
        /// </summary>
        private bool _IsConnecting = false;

        /// <summary>
        /// UI当前选中的连接方式
        /// </summary>
        private AvailableConnectWay _SelectedConnectWay;

        /// <summary>
        /// Each countdown gets a fresh source; cancelling it makes the pending Task.Delay throw so
        /// the loop ends without reaching step 3.
        /// </summary>
        private CancellationTokenSource _ctsConnectDrone;
        private CancellationTokenSource _ctsPair;

        /// <summary>
        /// Window hosting this view, captured on load and used to close it or set its DialogResult.
        /// </summary>
        private Window _currWin;
        private CopterModel _SelectedCopter = null;
        /// <summary>
        /// Stage shown by the view: 0 choose a way, 1 waiting for the copter, 2 pairing, 3 done or
        /// timed out.
        /// </summary>
        private int _ConnectStep = 0;

        /// <summary>
        /// 是否显示“无飞机时使用模拟飞机”的提示
        /// </summary>
        private bool _IsShowTipForConnecting = false;

        /// <summary>
        /// Both countdowns start from 30 and are reset to 30 each time their countdown begins.
        /// </summary>
        private byte _RemainingSecondsToConnectDrone = 30;
        private byte _RemainingSecondsToPair = 30;

        public CopterModel SelectedCopter
        {
            get { return _SelectedCopter; }
            protected set { Set(ref _SelectedCopter, value); }
        }

        public int ConnectStep
        {
            get { return _ConnectStep; }
            set { Set(ref _ConnectStep, value); }
        }

        public byte RemainingSecondsToConnectDrone
        {
            get { return _RemainingSecondsToConnectDrone; }
            set { Set(ref _RemainingSecondsToConnectDrone, value); }
        }

        public byte RemainingSecondsToPair
        {
            get { return _RemainingSecondsToPair; }
            set { Set(ref _RemainingSecondsToPair, value); }
        }

        /// <summary>
        /// Holds serial-port entries first, followed by the fixed network entries;
        /// DropDownOpenedCommand and USB events edit it in place.
        /// </summary>
        private readonly ObservableCollection<AvailableConnectWay> _ways;
        public ObservableCollection<AvailableConnectWay> Ways
        {
            get
            {
                return _ways;
            }
        }

        public AvailableConnectWay SelectedConnectWay
        {
            get { return _SelectedConnectWay; }
            set { Set(ref _SelectedConnectWay, value); }
        }

        public bool IsConnected
        {
            get { return _IsConnected; }
            set { Set(ref _IsConnected, value); }
        }

        public bool IsConnecting
        {
            get { return _IsConnecting; }
            set { Set(ref _IsConnecting, value); }
        }

        public bool IsShowTipForConnecting
        {
            get { return _IsShowTipForConnecting; }
            set { Set(ref _IsShowTipForConnecting, value); }
        }

        /// <summary>
        /// 是否只允许Wifi或4G方式连接
        /// </summary>
        private bool _IsOnlyWifiOr4GWayToConnect = false;

        /// <summary>
        /// 是否只允许Wifi或4G方式连接
        /// </summary>
        public bool IsOnlyWifiOr4GWayToConnect
        {
            get { return _IsOnlyWifiOr4GWayToConnect; }
            set { Set(ref _IsOnlyWifiOr4GWayToConnect, value); }
        }

        private bool _isOnlyConnectForPTZ = false;
        /// <summary>
        /// 是否仅为了读取PTZ信息的连接，而非真正的起飞任务
        /// </summary>
        public bool IsOnlyConnectForPTZ
        {
            // Backed by a plain field without Set, so changes to this flag raise no
            // property-change notification.
            protected get { return _isOnlyConnectForPTZ; }
            set { _isOnlyConnectForPTZ = value; }
        }

        private string _RequestCopterID;
        public string RequestCopterID
        {
            get { return _RequestCopterID; }
            set { Set(ref _RequestCopterID, value); }
        }

        private bool _IsPX4 = false;

        public bool IsPX4
        {
            get { return _IsPX4; }
            set { Set(ref _IsPX4, value); }
        }


        private RelayCommand<UIElement> _ViewLoadedCommand;
        public ICommand ViewLoadedCommand
        {
            get
            {
                // Each load clears the previous copter, connection state and step, so reopening
                // the view starts again from way selection.
                return _ViewLoadedCommand
                    ?? (_ViewLoadedCommand = new RelayCommand<UIElement>(e =>
                    {
                        SelectedCopter = null;
                        IsConnected = false;
                        ConnectStep = 0;
                        _currWin = Window.GetWindow(e);
                    }));
            }
        }


        private RelayCommand<UIElement> _CloseViewCommand;
        public ICommand CloseViewCommand
        {
            get
            {
                return _CloseViewCommand
                    ?? (_CloseViewCommand = new RelayCommand<UIElement>(async e =>
                    {
                        // Stops both countdown loops before tear-down so they cannot change
                        // ConnectStep or unsubscribe after the window closes.
                        _ctsConnectDrone?.Cancel();
                        _ctsPair?.Cancel();

                        if (SelectedCopter != null)
                        {
                            UnregisterEvent(SelectedCopter.Copter);

                            if (SelectedConnectWay != null)
                            {
                                // A serial copter is only disconnected when it was connected but
                                // no heartbeat arrived; a copter that reached IsConnected stays in
                                // SelectedCopter and remains readable after the window closes.
                                if (SelectedConnectWay.Type == ConnectTypeSelections.COM)
                                {
                                    //如果是GBOX设备，最后保证没有待机飞机的存在
                                    if (_isGBOXConnected && !IsConnected)
                                    {
                                        await DisconnectCopter(SelectedCopter.Copter);
                                        SelectedCopter = null;
                                        _isGBOXConnected = false;
                                    }
                                }
                                else if (SelectedConnectWay.Type == ConnectTypeSelections.UDP ||
                                    SelectedConnectWay.Type == ConnectTypeSelections.TCP)
                                {
                                    // For network ways the same rule applies: only a connection
                                    // that never produced a heartbeat is torn down and cleared.
                                    if (!IsConnected)
                                    {
                                        await DisconnectCopter(SelectedCopter.Copter);
                                        SelectedCopter = null;
                                    }
                                }
                            }

                        }

                        // Runs after the awaited disconnect, so the window closes only once any
                        // cleanup above has finished.
                        _currWin.Close();
                        LogHelper.MainLog.Debug("ConnectionView关闭");
                    }));
            }
        }

        /// <summary>
        /// Wraps the connection in an EHCopter2, opens it with Px4 adaptation when IsPX4 is true
        /// and Px4Pilot otherwise, then sends RequestCopterID; any failure propagates to
        /// ConnectCommand's catch.
        /// </summary>
        async Task<ICopter> ConnectCopter(Communication.IConnection connection)
        {
            EHCopter2 newCopter = new EHCopter2(connection, true);
            await newCopter.ConnectAsync(IsPX4 == true ? AdaptationType.Px4 : AdaptationType.Px4Pilot);
            await newCopter.SendCopterIDRequest(RequestCopterID);

            return newCopter;
        }

        /// <summary>
        /// Disconnect failures are swallowed so that closing or retrying always continues; a null
        /// copter is ignored.
        /// </summary>
        async Task DisconnectCopter(ICopter copter)
        {
            if (copter != null)
            {
                try
                {
                    await copter.DisconnectAsync();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 开始无人机连接
        /// </summary>
        async void StartConnectDrone()
        {
            // Starts the connect countdown; it runs while IsConnecting holds and time remains, and
            // the first heartbeat clears IsConnecting and cancels the token.
            IsConnecting = true;
            IsShowTipForConnecting = false;
            RemainingSecondsToConnectDrone = 30;
            _ctsConnectDrone = new CancellationTokenSource();

            try
            {
                await Task.Run(async () =>
                {
                    while (IsConnecting && RemainingSecondsToConnectDrone > 0)
                    {
                        // One tick per second; cancellation makes this throw
                        // TaskCanceledException, which leaves the loop before the timeout branch.
                        await Task.Delay(1000, _ctsConnectDrone.Token);
                        if (RemainingSecondsToConnectDrone > 0)
                            RemainingSecondsToConnectDrone--;

                        // Shows the tip once more than 5 seconds have passed: after 6 ticks the
                        // value is 24, and 30 - 24 = 6 > 5.
                        if (30 - RemainingSecondsToConnectDrone > 5)//开始倒计时5秒后显示该提示
                        {
                            IsShowTipForConnecting = true;
                        }
                    }

                    // Only a countdown that reached 0 without a heartbeat moves to step 3 and
                    // stops listening to the copter.
                    if (RemainingSecondsToConnectDrone == 0)
                    {
                        ConnectStep = 3;
                        UnregisterEvent(SelectedCopter.Copter);
                    }
                }, _ctsConnectDrone.Token);
            }
            catch (TaskCanceledException)
            {
                //不管
            }
        }

        /// <summary>
        /// Builds the initial list. Serial ports come first unless only WiFi or 4G is allowed. Then
        /// come WiFi Direct over UDP on port 5251, the extranet server over UDP, and user-defined
        /// UDP and TCP entries that reuse the last saved address.
        /// </summary>
        private void InitConnectItems()
        {
            List<string> comList = new List<string>();
            if (!IsOnlyWifiOr4GWayToConnect)
            {
                SystemEnvir.GetComList(comList);
                foreach (var item in comList)
                {
                    Ways.Add(new AvailableConnectWay { Name = item, Type = ConnectTypeSelections.COM });
                }
            }
            // Fixed WiFi Direct target; its address comes from ConstParms rather than user input.
            Ways.Add(new AvailableConnectWay
            {
                Name = App.LangMgr.GetResource("MainPageConnect_WifiDirect"),
                Type = ConnectTypeSelections.UDP,
                IpType = UdpIpType.WIFIDirect,
                Ip = ConstParms.WifiConnectionIp,
                Port = 5251,
            });
            // Has no address here; ConnectCommand resolves the extranet server's address and port
            // when connecting.
            Ways.Add(new AvailableConnectWay
            {
                Name = App.LangMgr.GetResource("ServiceConfigView_ExtranetNetServerStr"),
                Type = ConnectTypeSelections.UDP,
                IpType = UdpIpType.ExtranetServer,
            });
            // Defaults kept when no usable saved value exists: an empty name and port 5251.
            string LastIPInputName = string.Empty;
            int LastPort = 5251;
            try
            {
                // Saved value is "host:port"; for example "name:6000" gives "name" and 6000, while
                // a value that splits into any other number of parts keeps the defaults.
                string[] arr = ConfigHelper.ReadKeyValue(ConstParms.SettingLastIpInput).Split(':');
                if (arr.Length == 2)
                {
                    LastIPInputName = arr[0];
                    // TryParse writes 0 on failure, so a saved non-numeric port leaves LastPort at
                    // 0, not at 5251.
                    int.TryParse(arr[1], out LastPort);
                }

            }
            catch (Exception)
            {

            }
            // Label embeds the raw saved value; the UDP and TCP user-defined entries share the
            // same saved host and port.
            Ways.Add(new AvailableConnectWay
            {
                Name = App.LangMgr.GetResource("ConnectionView_UDP") + ConfigHelper.ReadKeyValue(ConstParms.SettingLastIpInput) + App.LangMgr.GetResource("ConnectionView_OtherConnect"),
                Type = ConnectTypeSelections.UDP,
                IpType = UdpIpType.UserDefine,
                Ip = LastIPInputName,
                Port = LastPort,
            });
            Ways.Add(new AvailableConnectWay
            {
                Name = App.LangMgr.GetResource("MainPageConnect_TCP") + ConfigHelper.ReadKeyValue(ConstParms.SettingLastIpInput) + App.LangMgr.GetResource("ConnectionView_OtherConnect"),
                Type = ConnectTypeSelections.TCP,
                IpType = UdpIpType.UserDefine,
                Ip = LastIPInputName,
                Port = LastPort,
            });
            // Selects the first entry, which is a serial port when one was found, or the WiFi
            // Direct entry otherwise.
            SelectedConnectWay = Ways.FirstOrDefault();
        }

        private RelayCommand _DropDownOpenedCommand;
        public ICommand DropDownOpenedCommand
        {
            get
            {
                return _DropDownOpenedCommand
                    ?? (_DropDownOpenedCommand = new RelayCommand(() =>
                    {
                        // Removes serial entries from the end backwards so removals do not shift
                        // indexes still to be visited.
                        for (int i = Ways.Count - 1; i >= 0; i--)
                        {
                            if (Ways[i].Type == ConnectTypeSelections.COM)
                                Ways.RemoveAt(i);
                        }

                        // Re-reads the ports and inserts them at the front in discovery order; idx
                        // advances only on insert, so skipped duplicates leave no gaps.
                        List<string> comList = new List<string>();
                        SystemEnvir.GetComList(comList);
                        int idx = 0;
                        foreach (var item in comList)
                        {
                            // Skips a name already present, so a port listed twice by the system
                            // appears once.
                            if (!Ways.Any(x => x.Type == ConnectTypeSelections.COM && x.Name == item))
                                Ways.Insert(idx++, new AvailableConnectWay { Name = item, Type = ConnectTypeSelections.COM });
                        }
                    }));
            }
        }


        private RelayCommand _ConnectCommand;
        public ICommand ConnectCommand
        {
            get
            {
                return _ConnectCommand
                    ?? (_ConnectCommand = new RelayCommand(async () =>
                    {
                        // Nothing happens when no way is selected.
                        if (SelectedConnectWay == null)
                            return;

                        Communication.IConnection connection = null;

                        // Resets connection state and both one-shot guards so the handlers of this
                        // new attempt react to their first event.
                        IsConnected = false;
                        _heartbeatFlag = false;
                        _pairFlag = false;
                        try
                        {
                            switch (SelectedConnectWay.Type)
                            {
                                case ConnectTypeSelections.COM:
                                    // Serial connections use the selected entry's name as the port
                                    // name.
                                    connection = new Communication.SerialPortConnection(SelectedConnectWay.Name, 115200);

                                    // The model receives the current synchronization context,
                                    // which is the UI context when the command runs on the UI
                                    // thread.
                                    CopterModel newCopterModel0 = new CopterModel(SynchronizationContext.Current);
                                    newCopterModel0.Copter = await ConnectCopter(connection);

                                    SelectedCopter = newCopterModel0;
                                    ConnectStep = 1;
                                    // Marks a serial link so CloseViewCommand can disconnect it if
                                    // no heartbeat follows.
                                    _isGBOXConnected = true;//标记成GBOX设备已经连接
                                    break;
                                case ConnectTypeSelections.UDP:
                                case ConnectTypeSelections.TCP:
                                    string ipAddr = string.Empty;
                                    int port = 0;
                                    // For the extranet entry the address comes from the selected
                                    // service configuration, falling back to a fixed address and
                                    // port pair when no node is selected.
                                    if (SelectedConnectWay.IpType == UdpIpType.ExtranetServer)
                                    {
                                        // Fetched from the SimpleIoc container, so that view model
                                        // must be registered before this command runs.
                                        ServiceConfigDataSourceViewModel ssvm = SimpleIoc.Default.GetInstance<ServiceConfigDataSourceViewModel>();
                                        string[] strArray = null;
                                        ServiceNode node = ssvm.SelectedConfig;
                                        if (node != null)
                                        {
                                            strArray = node.ExtranetServer.Split(':');
                                        }
                                        else
                                        {
                                            strArray = new string[] { "203.0.113.10", "29747" };
                                        }

                                        // A value without exactly one colon leaves ipAddr empty,
                                        // which triggers the empty-address message below.
                                        if (strArray.Length == 2)
                                        {
                                            ipAddr = strArray[0];
                                            // A non-numeric port makes int.Parse throw, which the
                                            // outer catch reports in a message box.
                                            port = int.Parse(strArray[1]);
                                        }
                                        // Writes the resolved server back onto the entry so it
                                        // shows where it last connected.
                                        SelectedConnectWay.Ip = ipAddr;
                                        SelectedConnectWay.Port = port;
                                    }
                                    else
                                    {
                                        ipAddr = SelectedConnectWay.Ip;
                                        port = SelectedConnectWay.Port;
                                    }
                                    // An empty address aborts without creating a connection; break
                                    // exits the switch, and only a non-null SelectedCopter starts
                                    // the countdown.
                                    if (string.IsNullOrEmpty(ipAddr))
                                    {
                                        PrireRaMessageBox.Show(App.LangMgr.GetResource("PrireRaMessageBox_IpInputNullTip"));
                                        break;
                                    }

                                    // Only the UDP connection uses this local port; TCP ignores
                                    // it.
                                    int localPort = LocalPortHelper.GetNextForDroneConnection();
                                    if (SelectedConnectWay.Type == ConnectTypeSelections.UDP)
                                        connection = new Communication.UdpConnection(ipAddr, port, localPort);
                                    else//SelectedConnectWay.Type == ConnectTypeSelections.TCP
                                        connection = new Communication.TcpConnection(ipAddr, port);

                                    // Unlike the serial path, the network path also copies
                                    // RequestCopterID onto the model.
                                    CopterModel newCopterModel1 = new CopterModel(SynchronizationContext.Current);
                                    newCopterModel1.Copter = await ConnectCopter(connection);
                                    newCopterModel1.RequestCopterID = RequestCopterID;

                                    SelectedCopter = newCopterModel1;
                                    ConnectStep = 1;
                                    break;
                                default:
                                    break;
                            }

                            // Countdown and event subscription begin only after ConnectCopter
                            // succeeded, since an exception skips this block.
                            if (SelectedCopter != null)
                            {
                                StartConnectDrone();
                                RegisterEvent(SelectedCopter.Copter);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Shows the failure and closes any connection already built, so a
                            // failed attempt does not leave the link open.
                            PrireRaMessageBox.Show(ex.Message);
                            if (connection != null)
                                connection.Close();
                        }

                        connection = null;
                    }));
            }
        }

        /// <summary>
        /// 测试时使用，无须连接飞机
        /// </summary>
        private RelayCommand _ConnectFakeCommand;
        /// <summary>
        /// 测试时使用，无须连接飞机
        /// </summary>
        public ICommand ConnectFakeCommand
        {
            get
            {
                return _ConnectFakeCommand
                        ?? (_ConnectFakeCommand = new RelayCommand(async () =>
                        {
                            LogHelper.MainLog.Debug($"点击了伪造飞行连接按钮");

                            // Substitutes a FakeCopter2 so the rest of the app can run without
                            // hardware; the dialog ends with DialogResult true.
                            SelectedCopter = new CopterModel(SynchronizationContext.Current)
                            {
                                Copter = new FakeCopter2(10, 2),
                            };
                            await SelectedCopter.Copter.ConnectAsync();

                            IsConnected = true;
                            // Setting DialogResult is only valid when the window was opened with
                            // ShowDialog.
                            _currWin.DialogResult = true;
                            _currWin.Close();
                        }));
            }
        }


        private RelayCommand _DisconnectCommand;
        /// <summary>
        /// 断开连接，返回到无人机连接方式选择界面
        /// </summary>
        public ICommand DisconnectCommand
        {
            get
            {
                return _DisconnectCommand
                        ?? (_DisconnectCommand = new RelayCommand(async () =>
                        {
                            LogHelper.MainLog.Debug($"点击了重试按钮");

                            // Disconnects, unsubscribes and clears the copter before cancelling
                            // the connect countdown, then always returns to way selection.
                            if (SelectedCopter != null)
                            {
                                await DisconnectCopter(SelectedCopter.Copter);

                                UnregisterEvent(SelectedCopter.Copter);

                                SelectedCopter = null;
                                _isGBOXConnected = false;

                                // Cancelling stops the countdown before it can reach 0 and set
                                // step 3.
                                _ctsConnectDrone?.Cancel();
                            }

                            // Runs even without a copter, so the view always returns to step 0.
                            ConnectStep = 0;
                        }));
            }
        }

        private RelayCommand _GoToPairDirectlyCommand;
        public ICommand GoToPairDirectlyCommand
        {
            get
            {
                return _GoToPairDirectlyCommand
                        ?? (_GoToPairDirectlyCommand = new RelayCommand(() =>
                        {
                            LogHelper.MainLog.Debug($"点击直接进入配对按钮");

                            // Stops the connect countdown so it cannot later force step 3 while
                            // pairing is under way.
                            _ctsConnectDrone?.Cancel();

                            ConnectStep = 2;
                            StartCountdownToPair();
                        }));
            }
        }

        private RelayCommand _RePairCommand;
        public ICommand RePairCommand
        {
            get
            {
                return _RePairCommand
                        ?? (_RePairCommand = new RelayCommand(() =>
                        {
                            LogHelper.MainLog.Debug($"点击再次配对按钮");

                            // Re-pairing requires a copter; without one the command does nothing.
                            if (SelectedCopter != null)
                            {
                                ConnectStep = 2;
                                StartCountdownToPair();
                            }
                        }));
            }
        }

        /// <summary>
        /// Runs the pairing countdown. It asks the copter to start pairing, then ticks once per
        /// second until time runs out, a pairing-completed event clears _isPairing, or _ctsPair is
        /// cancelled. Step 3 is reached only on timeout.
        /// </summary>
        private async void StartCountdownToPair()
        {
            RemainingSecondsToPair = 30;

            _ctsPair = new CancellationTokenSource();

            try
            {
                await Task.Run(async () =>
                {
                    // Set before StartPairingAsync so StopPairing called during that await still
                    // sees an active pairing.
                    _isPairing = true;
                    // Awaited inside the background task, so the countdown starts only after the
                    // copter accepted the start request.
                    await SelectedCopter.Copter?.StartPairingAsync();

                    // Exits early when the pairing-completed handler clears _isPairing, or when
                    // its cancellation makes the Delay below throw.
                    while (_isPairing && RemainingSecondsToPair > 0)
                    {
                        await Task.Delay(1000, _ctsPair.Token);
                        if (RemainingSecondsToPair > 0)
                            RemainingSecondsToPair--;
                    }

                    // Only a full timeout reaches step 3; an early exit leaves ConnectStep at 2.
                    if (RemainingSecondsToPair == 0)
                    {
                        ConnectStep = 3;
                        UnregisterEvent(SelectedCopter.Copter);
                    }
                }, _ctsPair.Token);
            }
            catch (TaskCanceledException)
            {
                _isPairing = false;
            }
            finally
            {
                try
                {
                    // Always attempts to stop pairing; StopPairing acts only while _isPairing is
                    // still true, and any exception is swallowed.
                    StopPairing();
                }
                catch { }
            }
        }

        private RelayCommand _CancelPairCommand;
        public ICommand CancelPairCommand
        {
            get
            {
                return _CancelPairCommand
                        ?? (_CancelPairCommand = new RelayCommand(() =>
                        {
                            LogHelper.MainLog.Debug($"点击取消配对按钮");
                            // Cancels through the same path used when the countdown ends.
                            StopPairing();
                        }));
            }
        }

        /// <summary>
        /// Only acts during pairing: it cancels the countdown token, asks the copter to stop
        /// pairing if one exists, and clears the flag.
        /// </summary>
        private async void StopPairing()
        {
            if (_isPairing)//如果处于配对过程中，则先停止配对
            {
                _ctsPair.Cancel();

                // Null when there is no copter, in which case nothing is awaited.
                var stopTask = SelectedCopter?.Copter?.StopPairingAsync();
                if (stopTask != null)
                    await stopTask;
                _isPairing = false;
            }
        }

        private RelayCommand<FrameworkElement> _SelectedItemMouseDownOrTouchDownCommand;
        public ICommand SelectedItemMouseDownOrTouchDownCommand
        {
            get
            {
                return _SelectedItemMouseDownOrTouchDownCommand
                    ?? (_SelectedItemMouseDownOrTouchDownCommand = new RelayCommand<FrameworkElement>(e =>
                    {
                        // The clicked element's DataContext identifies the entry; only
                        // user-defined entries open the address dialog.
                        Window win = Window.GetWindow(e);

                        object o = e.DataContext;
                        var way = o as AvailableConnectWay;
                        if (way != null)
                        {
                            if (way.IpType == UdpIpType.UserDefine)
                            {
                                // Keeps the previous choice so a cancelled dialog can restore it.
                                AvailableConnectWay preSelectedItem = SelectedConnectWay;

                                SelectedConnectWay = way;
                                IpInputWin ipInputWin = new IpInputWin
                                {
                                    Text = way.Ip,
                                    Port = way.Port,
                                    Owner = win,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                };
                                // Waits 50 ms on a background thread before showing the dialog on
                                // the UI thread.
                                Task.Run(async () =>
                                {
                                    //延时等待下拉框收起
                                    await Task.Delay(50);
                                    bool? bRet = null;
                                    // Synchronous marshalling blocks this background task until
                                    // the dialog closes, so bRet holds its result below.
                                    RunOnUIThread(() => {
                                        bRet = ipInputWin.ShowDialog();
                                    }, false);
                                    // Only a confirmed dialog updates the entry and saves the
                                    // address; anything else restores the previous selection.
                                    if (bRet == true)
                                    {
                                        // Label becomes "UDP:" or "TCP:" followed by host and
                                        // port, for example "TCP:name:6000".
                                        way.Name = $"{(way.Type == ConnectTypeSelections.UDP ? "UDP" : "TCP")}:{ipInputWin.Text}:{ipInputWin.Port}";
                                        way.Ip = ipInputWin.Text;
                                        way.Port = ipInputWin.Port;

                                        //记住上次成功输入的IP地址和端口号
                                        Configuration config =
                                            ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                                        // Persists "host:port" in the exe's app settings, the same
                                        // form InitConnectItems splits on the next start.
                                        config.AppSettings.Settings[ConstParms.SettingLastIpInput].Value = $"{ipInputWin.Text}:{ipInputWin.Port}";
                                        config.Save(ConfigurationSaveMode.Modified);
                                    }
                                    else
                                    {
                                        SelectedConnectWay = preSelectedItem;
                                    }
                                });
                            }
                        }
                    }));
            }
        }

        /// <summary>
        /// Captures the current context before registering for USB messages and building the list;
        /// creating it on the UI thread makes that context the UI one.
        /// </summary>
        public ConnectionViewModel2()
        {
            _ways = new ObservableCollection<AvailableConnectWay>();

            _uiContext = SynchronizationContext.Current;
            // Subscribe to changes in com port state.
            MessengerInstance.Register<USBDriveStateChangedEventArgs>(this, OnComUnpluginOrPlugin);

            InitConnectItems();
        }

        /// <summary>
        /// Unsubscribes from the messenger when the instance is finalized.
        /// </summary>
        ~ConnectionViewModel2()
        {
            MessengerInstance.Unregister<USBDriveStateChangedEventArgs>(this, OnComUnpluginOrPlugin);
        }

        /// <summary>
        /// 根据USB端口插拔状态，对界面进行响应 刷新飞机连接下拉列表项
        /// </summary>
        /// <param name="e"></param>
        private void OnComUnpluginOrPlugin(USBDriveStateChangedEventArgs e)
        {
            //如果是USB串口
            if (e.DeviceType == DeviceType.UsbToPort)
            {
                //连接串口
                if (e.ChangedType == DeviceChangedType.Arrival)
                {
                    // On arrival, reuses an existing entry with the same port name, or adds one,
                    // and selects it.
                    AvailableConnectWay way = Ways.FirstOrDefault(
                        x => x.Type == ConnectTypeSelections.COM && x.Name == e.Name);
                    if (way == null)
                    {
                        way = new AvailableConnectWay { Type = ConnectTypeSelections.COM, Name = e.Name };
                        Ways.Add(way);
                    }

                    SelectedConnectWay = way;
                }
                else
                {
                    // On removal, only the selected serial entry with the same name is removed; an
                    // unselected entry for that port stays in the list.
                    if (SelectedConnectWay != null)
                    {
                        if (SelectedConnectWay.Type == ConnectTypeSelections.COM &&
                            (SelectedConnectWay.Name == e.Name))
                        {
                            Ways.Remove(SelectedConnectWay);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes to heartbeats and pairing completion; UnregisterEvent removes the same
        /// handlers, and a null copter is ignored by both.
        /// </summary>
        private void RegisterEvent(ICopter copter)
        {
            if (copter != null)
            {
                copter.HeartbeatReceived += (SelectedCopter_HeartbeatReceived);
                copter.PairingCompleted += SelectedCopter_PairingCompleted;
            }
        }

        private void UnregisterEvent(ICopter copter)
        {
            if (copter != null)
            {
                copter.HeartbeatReceived -= (SelectedCopter_HeartbeatReceived);
                copter.PairingCompleted -= SelectedCopter_PairingCompleted;
            }
        }

        /// <summary>
        /// Runs action on the captured context: Send blocks until it finishes and Post queues it.
        /// On the captured context itself, the action runs inline, or through the delegate's
        /// BeginInvoke when isAsync is true.
        /// </summary>
        private void RunOnUIThread(Action action, bool isAsync = false)
        {
            // Reference comparison; a null current context, as on thread-pool threads, differs
            // from a captured UI context, so work is marshalled.
            if (_uiContext != SynchronizationContext.Current)
            {
                if (isAsync)
                {
                    _uiContext.Post(obj => { action(); }, null);
                }
                else
                {
                    _uiContext.Send(obj => { action(); }, null);
                }
            }
            else
            {
                if (isAsync)
                {
                    action.BeginInvoke(null, null);
                }
                else
                {
                    action();
                }
            }
        }

        /// <summary>
        /// On the first heartbeat, marks the copter connected, stops both countdowns, shows step 3
        /// and closes the window after 2 seconds.
        /// </summary>
        private void SelectedCopter_HeartbeatReceived(object sender, HeartbeatReceivedEventArgs e)
        {
            // Guard reset per attempt; later heartbeats skip this block.
            if (!_heartbeatFlag)
            {
                IsConnecting = false;
                IsConnected = true;

                _ctsConnectDrone?.Cancel();
                _ctsPair?.Cancel();

                _heartbeatFlag = true;
                LogHelper.MainLog.Debug("飞机已连接成功，ConnectionView页面标记为已连接状态（IsConnected=true），即将自动关闭。");
                // The async lambda runs as an Action, so Send returns at its first await and the
                // 2-second wait does not block the event's thread.
                RunOnUIThread(async () =>
                {
                    ConnectStep = 3;

                    // Keeps the success step visible for 2 seconds before closing; IsLoaded skips
                    // the close if the window is already gone.
                    await Task.Delay(2000);

                    if (_currWin.IsLoaded)
                        _currWin.Close();
                }, false);
            }
            // Unsubscribes on every heartbeat received, so the handlers stop firing after the
            // first one arrives.
            this.UnregisterEvent(this.SelectedCopter.Copter);
        }

        /// <summary>
        /// Handles the first completion per attempt: it unsubscribes from the sending copter, ends
        /// the pairing loop and cancels its countdown.
        /// </summary>
        private void SelectedCopter_PairingCompleted(object sender, PairingCompletedEventArgs e)
        {
            if (!_pairFlag)
            {
                var copter = sender as ICopter;
                if (copter != null)
                {
                    // Only the pairing handler is removed here; heartbeat handling stays
                    // subscribed.
                    copter.PairingCompleted -= SelectedCopter_PairingCompleted;

                    _isPairing = false;

                    _ctsPair?.Cancel();

                    _pairFlag = true;
                }
            }
        }
    }
}
