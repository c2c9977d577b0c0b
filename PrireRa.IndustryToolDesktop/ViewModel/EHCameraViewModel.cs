/*
 * Controls a copter's network camera from a WPF view model: it sends small framed UDP commands for
 * recording, photos, zoom, focus, clock sync, bitrate, SD card and firmware, and it lists,
 * thumbnails and downloads the card's files over HTTP. TryInit chooses the stream URL and the UDP
 * endpoint (a forwarding server or the camera's LAN address), subscribes to heartbeats, then syncs
 * the clock, reads the video bitrate and, when a card is present, its free space. Every command
 * goes through SendCommandAsync, which stamps a wrapping sequence number, packs the struct,
 * appends a CRC and hands the frame to UdpSender.Request. Heartbeats feed recording, SD and
 * firmware-progress properties, and the IsAllowed* flags are cleared around in-flight requests so
 * bound controls can be disabled. Dispose detaches the handlers, stops the timers and cancels any
 * running download or firmware update.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireRa.Copters;
using PrireRa.ImageControl;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using System.Diagnostics;
using System.Windows.Threading;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Shared base for these cameras; it holds one mutable packet header, one command struct and
    /// one sequence counter, which are reused by every command sent through this instance.
    /// </summary>
    public abstract class PrireRaCameraControlViewModelBase : CameraControlViewModelBase
    {
        /// <summary>
        /// Stream address given to the player view; TryInit sets it to either the service image URL
        /// or the local format filled with the camera IP, and RefreshImageAsync reassigns it to
        /// force a reload.
        /// </summary>
        protected string _strUrl;

        /// <summary>
        /// Format string that TryInit fills with the camera IP as its {0} argument when no extranet
        /// service is used.
        /// </summary>
        protected string _localImageUrlFormat;
        /// <summary>
        /// Per-device folder under the application's downloads directory, keyed by the device
        /// serial code, so files from different cameras do not overwrite each other.
        /// </summary>
        protected readonly string _downloadPath;
        /// <summary>
        /// Frame prefix copied in front of every command; bytes 1 and 2 are overwritten per send
        /// with the struct size and the sequence number.
        /// </summary>
        private readonly byte[] _packetHead;
        /// <summary>
        /// Two placeholder bytes appended at the end of the frame; SendCommandAsync overwrites the
        /// last two positions of the copy with the computed CRC.
        /// </summary>
        private readonly byte[] _packetCRC;

        /// <summary>
        /// Reused for every command: only Data and DataLen change per call, while Cmd stays as set
        /// in the constructor.
        /// </summary>
        private MavLinkPacketForCamera _structCamera;
        /// <summary>
        /// Thumbnail bytes keyed by "Folder/Name"; filled from the background thumbnail task and
        /// kept for the lifetime of the view model, so a refresh reuses thumbnails already fetched.
        /// </summary>
        readonly Dictionary<string, byte[]> _mapThumbnailCache;

        /// <summary>
        /// Wraps from 255 back to 0; starting from the default 0, the first command goes out with
        /// 1.
        /// </summary>
        private byte _seqCount;
        private DelayProcessDispatcherTimer _timerForYaw;
        private DelayProcessDispatcherTimer _timerForPitch;
        private int? _VideoKbps;
        private bool _IsAllowedChangeVideoKbps;
        private bool _IsAllowedChangePhotoKbps;
        private bool _IsAllowedChangePhotoQuality;
        private int? _PhotoKbpsLevel;
        private int? _PhotoQualityLevel;

        /// <summary>
        /// 视频码率
        /// </summary>
        public int? VideoKbps
        {
            get => _VideoKbps;
            set
            {
                // Set returns true only when the value actually changed, so assigning the same
                // bitrate sends nothing; a null value or a request already in flight also sends
                // nothing, though the property still changes.
                if (Set(nameof(VideoKbps), ref _VideoKbps, value) &&
                    IsAllowedChangeVideoKbps && value.HasValue)
                {
                    // Copied before the lambda because the setter's value may be read later on
                    // another thread.
                    var temp = value.GetValueOrDefault();
                    // Cleared before the request and restored only after the camera replies (or
                    // times out), so a second change while one is pending is stored but not sent.
                    IsAllowedChangeVideoKbps = false;
                    // Not awaited: the setter returns at once and the send runs on the thread
                    // pool, so any failure result is dropped.
                    Task.Run(async () =>
                    {
                        await SetVideoKBpsAsync(temp);
                        IsAllowedChangeVideoKbps = true;
                    });
                    // Moves the preset selector to the matching index without going through the
                    // SelectedVideoKbps setter, so no second bitrate change is triggered.
                    UpdateSelectedVideKbpsIndex(temp);
                }
            }
        }

        /// <summary>
        /// 拍照码率等级
        /// </summary>
        public int? PhotoKbpsLevel
        {
            get => _PhotoKbpsLevel;
            set { Set(nameof(PhotoKbpsLevel), ref _PhotoKbpsLevel, value); }
        }

        /// <summary>
        /// 拍照质量等级
        /// </summary>
        public int? PhotoQualityLevel
        {
            get => _PhotoQualityLevel;
            set { Set(nameof(PhotoQualityLevel), ref _PhotoQualityLevel, value); }
        }

        /// <summary>
        /// 是否允许设置视频码率
        /// </summary>
        public bool IsAllowedChangeVideoKbps
        {
            get => _IsAllowedChangeVideoKbps;
            set { Set(nameof(IsAllowedChangeVideoKbps), ref _IsAllowedChangeVideoKbps, value); }
        }

        /// <summary>
        /// 是否允许设置拍照码率等级
        /// </summary>
        public bool IsAllowedChangePhotoKbps
        {
            get => _IsAllowedChangePhotoKbps;
            set { Set(nameof(IsAllowedChangePhotoKbps), ref _IsAllowedChangePhotoKbps, value); }
        }

        /// <summary>
        /// 是否允许设置拍照质量等级
        /// </summary>
        public bool IsAllowedChangePhotoQuality
        {
            get => _IsAllowedChangePhotoQuality;
            set { Set(nameof(IsAllowedChangePhotoQuality), ref _IsAllowedChangePhotoQuality, value); }
        }

        /// <summary>
        /// Single client reused for page listings, thumbnails and file downloads against the
        /// camera's HTTP server.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Host and port of the camera's HTTP server, set only on the LAN path of TryInit; the file
        /// browser requests use it.
        /// </summary>
        private string _httpIpAddress;
        /// <summary>
        /// 相机局域网IP(尾码填入)与其HTTP端口
        /// </summary>
        protected const string BackupIPFormat = "192.168.99.{0}";
        /// <summary>
        /// Appended to the LAN IP in TryInit to build the HTTP address.
        /// </summary>
        protected int CameraHttpPort = 80;
        /// <summary>
        /// Created anew for each download batch, so Dispose cancels only the most recent batch.
        /// </summary>
        private CancellationTokenSource _ctsDownloadFile;
        private CancellationTokenSource _ctsUpdateFirmware;
        private bool _IsAllowedRequestFileCollection;
        private bool _IsAllowedDownloadFileOrFiles;
        private bool _IsAllowedRequestSdInfo;
        private bool _IsAllowedRequestFormatSd;

        private string _GimbalFirmVer;

        public string GimbalFirmVer
        {
            get => _GimbalFirmVer;
            set { Set(nameof(GimbalFirmVer), ref _GimbalFirmVer, value); }
        }

        public ObservableCollection<PrireRaCameraFileItem> FileCollection { get; }

        public bool IsAllowedDownloadFileOrFiles
        {
            get => _IsAllowedDownloadFileOrFiles;
            set { Set(nameof(IsAllowedDownloadFileOrFiles), ref _IsAllowedDownloadFileOrFiles, value); }
        }

        public bool IsAllowedRequestFileCollection
        {
            get => _IsAllowedRequestFileCollection;
            set { Set(nameof(IsAllowedRequestFileCollection), ref _IsAllowedRequestFileCollection, value); }
        }

        public bool IsAllowedRequestSdInfo
        {
            get => _IsAllowedRequestSdInfo;
            set { Set(nameof(IsAllowedRequestSdInfo), ref _IsAllowedRequestSdInfo, value); }
        }

        public bool IsAllowedRequestFormatSd
        {
            get => _IsAllowedRequestFormatSd;
            set { Set(nameof(IsAllowedRequestFormatSd), ref _IsAllowedRequestFormatSd, value); }
        }

        private int _SelectedVideoKbps;

        public int SelectedVideoKbps
        {
            get => _SelectedVideoKbps;
            set
            {
                // The preset index comes from the UI; only a real change sets VideoKbps, which in
                // turn sends the new rate to the camera.
                if (Set(nameof(SelectedVideoKbps), ref _SelectedVideoKbps, value))
                {
                    // Maps preset 0/1/2 to 600/900/1200; any other index falls back to 900.
                    // UpdateSelectedVideKbpsIndex does the reverse mapping by ranges.
                    switch (_SelectedVideoKbps)
                    {
                        case 0:
                            VideoKbps = 600;
                            break;

                        case 1:
                            VideoKbps = 900;
                            break;

                        case 2:
                            VideoKbps = 1200;
                            break;

                        default:
                            VideoKbps = 900;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 固件更新中，不允许拔出SD卡
        /// </summary>
        private bool _IsUpdatingFirmware;

        public bool IsUpdatingFirmware
        {
            get => _IsUpdatingFirmware;
            set { Set(nameof(IsUpdatingFirmware), ref _IsUpdatingFirmware, value); }
        }

        /// <summary>
        /// Counts firmware progress from heartbeats; it runs from 0 up to MaxStepUpdatingFirmware
        /// and jumps to the maximum when the camera reports success.
        /// </summary>
        private int _StepUpdatingFirmware;

        public int StepUpdatingFirmware
        {
            get => _StepUpdatingFirmware;
            set { Set(nameof(StepUpdatingFirmware), ref _StepUpdatingFirmware, value); }
        }

        private readonly int _MaxStepUpdatingFirmware;

        public int MaxStepUpdatingFirmware
        {
            get => _MaxStepUpdatingFirmware;
        }

        private ICommand _EnterCommand;
        private ICommand _IncreaseVideoKbpsCommand;
        private ICommand _DecreaseVideoKbpsCommand;
        private ICommand _GetVideoKbpsCommand;
        private ICommand _OpenSdFileBrowerCommand;
        private ICommand _SdFileBrowerClosingCommand;
        private ICommand _RefreshFileListCommand;
        private ICommand _DownloadFileCommand;
        private ICommand _DownloadSelectedFilesCommand;
        private ICommand _PlayMediaCommand;
        private ICommand _FormatSDCommand;
        private ICommand _UpdateFirmwareCommand;

        /// <summary>
        /// 鼠标进入视频，聚焦
        /// </summary>
        public ICommand EnterCommand
        {
            get
            {
                return _EnterCommand ?? (_EnterCommand = new RelayCommand<UIElement>(e =>
                {
                    LogHelper.MainLog.Debug("Enter");
                }));
            }
        }

        /// <summary>
        /// 增加码率
        /// </summary>
        public ICommand IncreaseVideoKbpsCommand
        {
            get
            {
                return _IncreaseVideoKbpsCommand ?? (_IncreaseVideoKbpsCommand = new RelayCommand(() =>
                {
                    LogHelper.MainLog.Debug("IncreaseVideoKbpsCommand");
                    // Steps by 500 with a ceiling of 12000, e.g. 11800 gives 12000. When VideoKbps
                    // is null the lifted sum is null, so the value stays null and nothing is sent.
                    VideoKbps = VideoKbps + 500 > 12000 ? 12000 : VideoKbps + 500;
                }));
            }
        }

        /// <summary>
        /// 降低码率
        /// </summary>
        public ICommand DecreaseVideoKbpsCommand
        {
            get
            {
                return _DecreaseVideoKbpsCommand ?? (_DecreaseVideoKbpsCommand = new RelayCommand(() =>
                {
                    LogHelper.MainLog.Debug("DecreaseVideoKbpsCommand");
                    // Steps down by 500 with a floor of 500, e.g. 700 gives 500 rather than 200; a
                    // null value stays null.
                    VideoKbps = VideoKbps - 500 < 500 ? 500 : VideoKbps - 500;
                }));
            }
        }

        /// <summary>
        /// 获取码率
        /// </summary>
        public ICommand GetVideoKbpsCommand
        {
            get
            {
                return _GetVideoKbpsCommand ?? (_GetVideoKbpsCommand = new RelayCommand(async () =>
                {
                    // Uses an empty token, so the request ends only by its own timeout or reply.
                    await GetVideoKBpsAsync(default(CancellationToken));
                }));
            }
        }

        public ICommand OpenSdFileBrowerCommand
        {
            get
            {
                return _OpenSdFileBrowerCommand ?? (_OpenSdFileBrowerCommand = new RelayCommand<UIElement>(e =>
                {
                    // The dialog shares this view model as its DataContext, so the file list,
                    // commands and flags are the same instances the main view uses.
                    var win = new System.Windows.Window
                    {
                        Content = new CameraSDFileBrowerView(),
                        DataContext = this,
                        Owner = System.Windows.Window.GetWindow(e),
                    };
                    win.ShowDialog();
                    // ShowDialog blocks until the window closes; clearing the DataContext
                    // afterwards drops the dialog's bindings to this view model.
                    win.DataContext = null;
                }));
            }
        }

        public ICommand SdFileBrowerClosingCommand
        {
            get
            {
                return _SdFileBrowerClosingCommand ?? (_SdFileBrowerClosingCommand = new RelayCommand(() =>
                {
                }));
            }
        }

        public ICommand RefreshFileListCommand
        {
            get
            {
                return _RefreshFileListCommand ?? (_RefreshFileListCommand = new RelayCommand(async () =>
                {
                    // The flag is restored after the request whether it succeeds or throws,
                    // because the catch swallows every exception.
                    IsAllowedRequestFileCollection = false;

                    try
                    {
                        await GetAllFileCollectionAsync(default(CancellationToken));
                    }
                    catch { }

                    IsAllowedRequestFileCollection = true;
                }));
            }
        }

        public ICommand DownloadFileCommand
        {
            get
            {
                return _DownloadFileCommand ?? (_DownloadFileCommand = new RelayCommand<FrameworkElement>(async e =>
                {
                    // The command is invoked from an item template, so the file item is read from
                    // the element's DataContext; other elements are ignored.
                    if (e.DataContext is PrireRaCameraFileItem item)
                    {
                        IsAllowedDownloadFileOrFiles = false;

                        try
                        {
                            await DownloadFileAsync(new[] { item });
                        }
                        catch { }

                        IsAllowedDownloadFileOrFiles = true;
                    }
                }));
            }
        }

        public ICommand DownloadSelectedFilesCommand
        {
            get
            {
                return _DownloadSelectedFilesCommand ?? (_DownloadSelectedFilesCommand = new RelayCommand(async () =>
                {
                    IsAllowedDownloadFileOrFiles = false;

                    try
                    {
                        // Takes a snapshot of the currently selected items so later selection
                        // changes do not affect the running batch.
                        await DownloadFileAsync(FileCollection.Where(x => x.IsSelected).ToList());
                    }
                    catch { }

                    IsAllowedDownloadFileOrFiles = true;
                }));
            }
        }

        public ICommand PlayMediaCommand
        {
            get
            {
                return _PlayMediaCommand ?? (_PlayMediaCommand = new RelayCommand<FrameworkElement>(e =>
                {
                    // Only files already present in the download folder can be opened; the path is
                    // built from the item's name alone.
                    if (e.DataContext is PrireRaCameraFileItem item && item.IsExisted)
                    {
                        string filename = Path.Combine(_downloadPath, item.Name);
                        var process = new Process();
                        process.StartInfo.FileName = filename;

                        // Images are launched through the shell with extra arguments; videos are
                        // started from their path with the default shell setting.
                        if (!item.IsVideo)
                        {
                            process.StartInfo.Arguments = "rundll32.exe \"C:\\WINDOWS\\system32\\shimgvw.dll\"";
                            process.StartInfo.UseShellExecute = true;
                        }
                        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        process.Start();
                    }
                }));
            }
        }

        public ICommand FormatSDCommand
        {
            get
            {
                return _FormatSDCommand ?? (_FormatSDCommand = new RelayCommand(async () =>
                {
                    await FormatSDAsync();
                }));
            }
        }

        public ICommand UpdateFirmwareCommand
        {
            get
            {
                return _UpdateFirmwareCommand ?? (_UpdateFirmwareCommand = new RelayCommand<UIElement>(async e =>
                {
                    // Firmware update is refused when no card is reported, since the update
                    // command is only sent with a card present.
                    if (SDState == SDState.None)
                    {
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("Pu_MsgCameraNoSDOrBadCardFormat"),
                            string.Empty, PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                    }
                    else
                    {
                        // A fresh source per update so Dispose can cancel the one currently
                        // running.
                        _ctsUpdateFirmware = new CancellationTokenSource();
                        await UpdateFirmwareAsync(_ctsUpdateFirmware.Token);
                    }
                }));
            }
        }

        /// <summary>
        /// Must be constructed off the UI thread or with a context that can run Send synchronously,
        /// because the timers and collection synchronization are set up through uiContext.Send
        /// before the constructor continues.
        /// </summary>
        public PrireRaCameraControlViewModelBase(SynchronizationContext uiContext, EHCopter.LoadDevice loadDevice) :
            base(uiContext, loadDevice)
        {
            _packetHead = new byte[] { 0x19, 0x00, 0x00, 0xFF, 0xBE, 0xBB };
            _packetCRC = new byte[] { 0xCC, 0xCC };

            // Only the command byte is fixed here; SendCommandAsync fills in the data and its
            // length for every request.
            _structCamera = new MavLinkPacketForCamera
            {
                Cmd = 0x52,
            };

            _mapThumbnailCache = new Dictionary<string, byte[]>();

            _IsAllowedRequestFileCollection = true;
            _IsAllowedDownloadFileOrFiles = true;
            _IsAllowedRequestSdInfo = true;
            _IsAllowedRequestFormatSd = true;

            FileCollection = new ObservableCollection<PrireRaCameraFileItem>();
            // Upper bound for StepUpdatingFirmware; heartbeat progress stops counting at this
            // value.
            _MaxStepUpdatingFirmware = 20; //总共需要发送的指令次数

            UdpSender = new PrireRaCameraUdpSender();
            _httpClient = new HttpClient();
            // Send runs the block synchronously on the UI context, so the timers and the
            // collection lock exist before the constructor returns.
            uiContext.Send(e =>
            {
                _timerForYaw = new DelayProcessDispatcherTimer();
                _timerForPitch = new DelayProcessDispatcherTimer();
                // Both timers share the same settings and the same two handlers.
                _timerForYaw.DelayTryTimes = 40;
                _timerForYaw.Interval = TimeSpan.FromMilliseconds(200);
                _timerForYaw.DelayInterval = TimeSpan.FromMilliseconds(100);
                _timerForYaw.Tick += Timer_Tick;
                _timerForYaw.DelayTickedAfterStopped += Timer_DelayTickedAfterStopped;

                _timerForPitch.DelayTryTimes = 40;
                _timerForPitch.Interval = TimeSpan.FromMilliseconds(200);
                _timerForPitch.DelayInterval = TimeSpan.FromMilliseconds(100);
                _timerForPitch.Tick += Timer_Tick;
                _timerForPitch.DelayTickedAfterStopped += Timer_DelayTickedAfterStopped;

                // Registers this instance as the lock WPF takes when the collection is changed, so
                // FileCollection may be filled from the non-UI continuations of
                // GetAllFileCollectionAsync; WPF requires this call on the UI thread.
                BindingOperations.EnableCollectionSynchronization(FileCollection, this);
            }, null);
            // Lets the base class allow taking photos while a recording is running.
            IsAllowedPhotoWhenRecording = true;

            // Depends on LoadDevice, which the base constructor has already set.
            _downloadPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "downloads", LoadDevice.SNCode);
        }

        /// <summary>
        /// Returns false when the base init fails, no device IP is found, or no local UDP port is
        /// free; otherwise it connects, then runs the startup queries in order, each skipped once
        /// the token is cancelled.
        /// </summary>
        public override async Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            if (await base.TryInit(copterModel, token))
            {
                // Default IP from the backup format; for a real copter TryGetDevicePreIP
                // overwrites it through its out parameter.
                string strIP = string.Format(BackupIPFormat, _ipLastNum);
                // A fake copter skips the IP lookup (short-circuit), uses the service URL and
                // pretends the SD card is full and already read.
                bool flag = copterModel.Copter is PrireRa.Copters.FakeCopter;
                if (flag || TryGetDevicePreIP(copterModel, _ipLastNum, out strIP))
                {
                    // Reports whether an extranet forwarding service is reachable and returns its
                    // node, which supplies both the image URL format and the UDP forwarding
                    // address.
                    bool flag2 = this.IsConnectedExtranetServer(copterModel, out ServiceNode dfsNode);

                    // Remote or fake copters stream from the service URL keyed by the copter's
                    // request ID; otherwise the stream comes straight from the camera IP.
                    if (flag || flag2)
                    {
                        string serviceImageURLFormat = GetServiceImageURLFormat(dfsNode);
                        _strUrl = string.Format(serviceImageURLFormat, copterModel.RequestCopterID);
                    }
                    else
                    {
                        _strUrl = string.Format(_localImageUrlFormat, strIP);
                    }

                    // Forcing SDState here makes the later SD space query skip and the firmware
                    // command available without a real card.
                    if (flag)
                    {
                        IsGettingSDInfoDone = true;
                        SDState = SDState.Full;
                    }

                    // The player is a UI element, so its Source is set on the UI thread.
                    RunOnUIThread(() =>
                    {
                        var playerView = ImageView as ProcessPlayHostPlayer;
                        if (playerView != null)
                        {
                            playerView.Source = _strUrl;
                        }
                    });

                    // Picks a free local UDP port from 10000–10200; a non-positive result means
                    // none was free and init fails, although the player source has already been
                    // set.
                    int localPort = LocalPortHelper.GetNext(10000, 10200);
                    if (localPort <= 0)
                    {
                        return false;
                    }
                    (UdpSender as PrireRaCameraUdpSender).ReceivedHeartbeat += PrireRaUdpSender_ReceivedHeartbeat;

                    if (flag2)
                    {
                        // Expects "host:port"; any other shape or a non-numeric port leaves the
                        // UDP sender unconnected and no heartbeat loop started.
                        string[] dfsServerIPPort = dfsNode.DataForwardingServerURL?.Split(':');
                        if (dfsServerIPPort != null && dfsServerIPPort.Length == 2 && int.TryParse(dfsServerIPPort[1], out int dfsServerPort))
                        {
                            UdpSender.Connect(dfsServerIPPort[0], dfsServerPort, localPort);
                            // Only servers that handle several devices get the IP's last number as
                            // the heartbeat's identifying byte; otherwise _lastBytes keeps its
                            // inherited value.
                            if (dfsNode.IsDFSSupportedMultiDevices)
                            {
                                _lastBytes = _ipLastNum;
                            }
                            // The heartbeat loop carries the copter ID so the server can route
                            // replies; camera status then arrives through ReceivedHeartbeat.
                            UdpSender.StartSendingHeartbeatLoop(copterModel.RequestCopterID, _lastBytes);
                        }
                    }
                    else
                    {
                        // On the LAN path the camera is addressed directly on UDP port 5252, and
                        // its HTTP address is stored for the file browser.
                        UdpSender.Connect(strIP, 5252, localPort);
                        _httpIpAddress = $"{strIP}:{CameraHttpPort}";
                    }

                    // Clock sync comes first so files recorded after init carry the PC's local
                    // time.
                    if (!token.IsCancellationRequested)
                    {
                        await SyncSystemTimeAsync(token);
                    }

                    if (!token.IsCancellationRequested)
                    {
                        await GetVideoKBpsAsync(token);
                    }

                    // SD space is read only for a real copter with a card reported; cancellation,
                    // a missing card or a fake copter all fall to the else branch and show 0%.
                    if (!token.IsCancellationRequested && SDState != SDState.None && !flag)
                    {
                        await GetSDSpaceAsync(token);
                    }
                    else
                    {
                        SDPercent = 0;
                    }

                    return true;
                }
            }

            return false;
        }

        public override void Dispose()
        {
            // The base is disposed first, then this class detaches its own handlers; the cast
            // assumes UdpSender is still the PrireRaCameraUdpSender set in the constructor.
            base.Dispose();

            (UdpSender as PrireRaCameraUdpSender).ReceivedHeartbeat -= PrireRaUdpSender_ReceivedHeartbeat;
            // Stopped with isDelay false so no DelayTickedAfterStopped fires after disposal.
            _timerForYaw.Stop(isDelay: false);
            _timerForYaw.Tick -= Timer_Tick;
            _timerForYaw.DelayTickedAfterStopped -= Timer_DelayTickedAfterStopped;
            _timerForPitch.Stop(isDelay: false);
            _timerForPitch.Tick -= Timer_Tick;
            _timerForPitch.DelayTickedAfterStopped -= Timer_DelayTickedAfterStopped;

            // Undoes the registration made in the constructor before the collection is cleared.
            BindingOperations.DisableCollectionSynchronization(FileCollection);

            _mapThumbnailCache.Clear();
            FileCollection.Clear();

            // Cancels only the token sources created by the last update or download; earlier ones
            // were already replaced.
            _ctsUpdateFirmware?.Cancel();
            _ctsDownloadFile?.Cancel();
        }

        public override async Task RefreshImageAsync()
        {
            // Only a process-hosted player can be reloaded; other image views are left untouched.
            var playerView = ImageView as ProcessPlayHostPlayer;
            if (playerView != null)
            {
                playerView.Source = null;

                // Clearing the source and waiting 200 ms lets the player drop the old stream
                // before the same URL is set again; the final 800 ms delays the caller until the
                // new stream has had time to start.
                await Task.Delay(200);

                playerView.Source = _strUrl;
                await Task.Delay(800);
            }
        }

        protected override ProcessPlayHostBase OnCreatePlayHost()
        {
            return new FFPlayPlayerHost();
        }

        protected override async Task StartRecordVideoToSD()
        {
            LogHelper.MainLog.Debug("SendRecordCommand");

            {
                RequestingForRecording = true;

                // Start and stop share the StartRecord command; the first parameter selects the
                // action, 1 to start and 2 to stop.
                await SendCommandAsync(CMDTYPE.StartRecord, 0x01);

                RequestingForRecording = false;
            }
        }

        protected override async Task StoptRecordVideoToSD()
        {
            LogHelper.MainLog.Debug("SendRecordCommand");

            {
                // Raised around the send so the base can show a pending state; it is reset
                // whatever the result.
                RequestingForRecording = true;

                await SendCommandAsync(CMDTYPE.StartRecord, 0x02);

                RequestingForRecording = false;
            }
        }

        protected override async Task TakePhotoToSD()
        {
            LogHelper.MainLog.Debug("SendTakePhotoCommand");

            {
                RequestingForTakingPhoto = true;

                var result = await SendCommandAsync(CMDTYPE.CaptureImag, 0x01);
                // The shutter sound plays only when the camera acknowledged the command.
                if (result.Item1 == Result.Succeeded)
                {
                    PlayTakePicSound();
                }

                RequestingForTakingPhoto = false;
            }
        }

        protected virtual async Task ZoomInAsync()
        {
            LogHelper.MainLog.Debug("Zoom in");
            // Zoom in and zoom out share the Ptz command; parameter 2 zooms in and 1 zooms out.
            await SendCommandAsync(CMDTYPE.Ptz, 0x02);
        }

        protected virtual async Task ZoomOutAsync()
        {
            LogHelper.MainLog.Debug("Zoom out");
            await SendCommandAsync(CMDTYPE.Ptz, 0x01);
        }

        protected virtual async Task FocusAsync()
        {
            LogHelper.MainLog.Debug("Focus");
            await SendCommandAsync(CMDTYPE.Focus, 0x01);
        }

        protected async Task SyncSystemTimeAsync(CancellationToken token)
        {
            LogHelper.MainLog.Debug("SendSyncTimeCommand");

            DateTime dt = DateTime.Now;

            // The date goes in one command and the time in a second, each with data length 5; only
            // the last two digits of the year are sent, so a year ending in 07 arrives as 7.
            var result = await SendCommandAsync(CMDTYPE.SyncTime, 1, (byte)(dt.Year % 100), (byte)dt.Month, (byte)dt.Day, 5, token);
            if (result.Item1 == Result.Succeeded)
            {
                // The time is sent only if the date was accepted, so a failed first step skips the
                // second and both end in one log line.
                result = await SendCommandAsync(CMDTYPE.SyncTime, 2, (byte)dt.Hour, (byte)dt.Minute, (byte)dt.Second, 5, token);
            }
            if (result.Item1 != Result.Succeeded)
            {
                LogHelper.MainLog.Debug("sync time failed");
            }
        }

        protected async Task<Result> SetVideoKBpsAsync(int rate)
        {
            LogHelper.MainLog.Debug("SendSetVideoKBpsCommand");

            // The rate is split into thousands and hundreds, e.g. 1250 becomes 1 and 2, so the
            // camera receives 1200; tens and units are dropped.
            byte kb_1 = (byte)(rate / 1000);
            byte kb_2 = (byte)((rate % 1000) / 100);
            var result = await SendCommandAsync(CMDTYPE.VedioConfig, 0x01, kb_1, kb_2, 0, 3);
            return result.Item1;
        }

        protected async Task GetVideoKBpsAsync(CancellationToken token)
        {
            LogHelper.MainLog.Debug("SendGetVideoKBpsCommand");

            IsAllowedChangeVideoKbps = false;
            var result = await SendCommandAsync(CMDTYPE.GetImageConfig, 0x01, 0, 0, 0, 3, token);
            if (result.Item1 == Result.Succeeded)
            {
                // Decodes reply bytes 2 and 3 the same way the set command encodes them, e.g. 1
                // and 2 give (1*10+2)*100 = 1200. The field is written directly so no set command
                // is sent back.
                _VideoKbps = ((int)result.Item2[2] * 10 + (int)result.Item2[3]) * 100;
                UpdateSelectedVideKbpsIndex(_VideoKbps.Value);
            }
            else
            {
                _VideoKbps = null;
            }
            // Raised by hand for both outcomes because the backing field was written without the
            // setter; a failed read shows an empty value.
            RaisePropertyChanged(nameof(VideoKbps));
            IsAllowedChangeVideoKbps = true;
        }

        protected async Task GetFirmVersionAsync(CancellationToken token)
        {
            LogHelper.MainLog.Debug("SendGetFirmVersionCommand");

            var result = await SendCommandAsync(CMDTYPE.GetFirmVer, 1, 0, 0, 0, 2, token);
            if (result.Item1 == Result.Succeeded)
            {
                // Shows the first three reply bytes as dotted numbers, e.g. 1, 4, 0 become
                // "1.4.0".
                GimbalFirmVer = string.Format("{0}.{1}.{2}", result.Item2[0], result.Item2[1], result.Item2[2]);
            }
        }

        protected async Task GetSDSpaceAsync(CancellationToken token)
        {
            LogHelper.MainLog.Debug("SendGetSDSpaceCommand");

            IsAllowedRequestSdInfo = false;

            // Part1:计算出总容量大小
            {
                var result = await SendCommandAsync(CMDTYPE.GetSDTotalSpace, 0, 0, 0, 0, 0, token);
                if (result.Item1 == Result.Succeeded)
                {
                    // Reply bytes 1–4 are reversed so that BitConverter, on a little-endian
                    // machine, reads byte 1 as the most significant byte.
                    var buffer = new byte[] { result.Item2[4], result.Item2[3], result.Item2[2], result.Item2[1] };
                    // The count is divided by 1024 and truncated to 16 bits; the same scaling is
                    // applied to the free space so the ratio stays consistent.
                    Capacity = (UInt16)(BitConverter.ToInt32(buffer, 0) / 1024f);

                    // Part2:计算出可用空间大小(包含在总容量之中)
                    result = await SendCommandAsync(CMDTYPE.GetSDFreeSpace, 0, 0, 0, 0, 0, token);
                    if (result.Item1 == Result.Succeeded)
                    {
                        buffer[0] = result.Item2[4];
                        buffer[1] = result.Item2[3];
                        buffer[2] = result.Item2[2];
                        buffer[3] = result.Item2[1];
                        UInt16 available = (UInt16)(BitConverter.ToInt32(buffer, 0) / 1024f);

                        // Used percentage: e.g. Capacity 29820 and available 7455 give 100 - 25 =
                        // 75.
                        SDPercent = (byte)(100 - ((available * 100.0f) / Capacity));
                        IsGettingSDInfoDone = true;
                    }
                    else
                    {
                        SDPercent = 0;
                        IsGettingSDInfoDone = false;
                    }
                }
                else
                {
                    // Capacity is set to 1 on failure rather than 0.
                    Capacity = 1;
                    IsGettingSDInfoDone = false;
                }
            }

            IsAllowedRequestSdInfo = true;
        }

        protected async Task SetPhotoKBpsLevelAsync(bool isHigh, CancellationToken token)
        {
            LogHelper.MainLog.Debug("SendSetPhotoKBpsLevelCommand");

            IsAllowedChangePhotoKbps = false;
            // The camera's parameter is inverted relative to isHigh: high sends 0 and low sends 1,
            // and the stored level follows the same values.
            var result = await SendCommandAsync(CMDTYPE.SetPhotoColour, 0x01, isHigh ? (byte)0 : (byte)1, 0, 0, 3, token);
            if (result.Item1 == Result.Succeeded)
            {
                // The level fields are written directly and announced after both branches, so a
                // failure shows an empty level instead of a stale one.
                _PhotoKbpsLevel = isHigh ? 0 : 1;
                if (_VideoKbps.HasValue) UpdateSelectedVideKbpsIndex(_VideoKbps.Value);
            }
            else
            {
                _PhotoKbpsLevel = null;
            }
            RaisePropertyChanged(nameof(PhotoKbpsLevel));
            IsAllowedChangePhotoKbps = true;
        }

        protected async Task SetPhotoQualityLevelAsync(byte level, CancellationToken token)
        {
            LogHelper.MainLog.Debug("SendSetPhotoQualityLevelCommand");

            IsAllowedChangePhotoQuality = false;
            // Quality uses the SetPhotoConfig command with sub-option 2 and passes the level
            // through unchanged.
            var result = await SendCommandAsync(CMDTYPE.SetPhotoConfig, 0x02, level, 0, 0, 3, token);
            if (result.Item1 == Result.Succeeded)
            {
                _PhotoQualityLevel = level;
                if (_VideoKbps.HasValue) UpdateSelectedVideKbpsIndex(_VideoKbps.Value);
            }
            else
            {
                _PhotoQualityLevel = null;
            }
            RaisePropertyChanged(nameof(PhotoQualityLevel));
            IsAllowedChangePhotoQuality = true;
        }

        protected async Task FormatSDAsync()
        {
            LogHelper.MainLog.Debug("SendFormatSDCommand");

            IsAllowedRequestFormatSd = false;

            // The result is ignored; the flag is restored whether or not the camera accepted the
            // format.
            await SendCommandAsync(CMDTYPE.Format, 0, 0, 0, 0, 0);

            IsAllowedRequestFormatSd = true;
        }

        protected async Task UpdateFirmwareAsync(CancellationToken token)
        {
            LogHelper.MainLog.Debug("SendUpdateFirmwareCommand");

            // Guards against a second update starting while one is running; the flag is cleared
            // only after the reply arrives.
            if (!IsUpdatingFirmware)
            {
                IsUpdatingFirmware = true;
                StepUpdatingFirmware = 0;
                // Waits up to int.MaxValue milliseconds because the camera answers only when the
                // whole update has finished; progress meanwhile comes from heartbeats.
                var result = await SendCommandAsync(CMDTYPE.FirmUpdate, 0x00, 0, 0, 0, 1, token, int.MaxValue);
                if (result.Item1 == Result.Succeeded)
                {
                    // Success jumps the progress to its maximum even if fewer heartbeat steps were
                    // counted.
                    StepUpdatingFirmware = MaxStepUpdatingFirmware;

                    PrireRaMessageBox.Show(App.LangMgr.GetResource("Pu_MsgCameraHasUpdatedFirm"),
                        string.Empty, PrireraMessageBoxButton.Close, PrireraMessageBoxImage.OK);
                }

                IsUpdatingFirmware = false;
            }
        }

        /// <summary>
        /// Builds one frame, header plus packed struct plus two CRC bytes, and returns the reply's
        /// result and data; with no sender it returns Failed and null data, so callers must check
        /// the result before reading the bytes.
        /// </summary>
        protected async Task<(Result, byte[])> SendCommandAsync(CMDTYPE cmd, byte p1 = 0, byte p2 = 0, byte p3 = 0, byte p4 = 0, byte dataLen = 2,
            CancellationToken token = default(CancellationToken), int millSeconds = 3000)
        {
            if (UdpSender != null)
            {
                // 255 wraps to 0, so sequence numbers repeat after 256 sends.
                _seqCount = (byte)(_seqCount >= 255 ? 0 : _seqCount + 1);
                int structSize = Marshal.SizeOf(typeof(MavLinkPacketForCamera));
                // The header carries the payload length in byte 1; CrcCalculate later reads it
                // back from the frame to know how far to checksum.
                _packetHead[1] = (byte)structSize;
                _packetHead[2] = _seqCount;
                // Data is always 8 bytes: the command, four parameters and three zero bytes;
                // DataLen tells the camera how many are meaningful.
                _structCamera.Data = new byte[8] { (byte)cmd, p1, p2, p3, p4, 0x00, 0x00, 0x00 };
                _structCamera.DataLen = dataLen;

                var structBytes = StructToBytes(_structCamera);

                // A new array per send, so the frame handed to the sender is not changed by the
                // next command.
                var totalBytes = new byte[_packetHead.Length + structSize + _packetCRC.Length];
                Array.Copy(_packetHead, 0, totalBytes, 0, _packetHead.Length);
                Array.Copy(structBytes, 0, totalBytes, _packetHead.Length, structBytes.Length);
                Array.Copy(_packetCRC, 0, totalBytes, _packetHead.Length + structBytes.Length, _packetCRC.Length);

                // Length is the struct size plus 6, i.e. the whole header and struct; since the
                // loop starts at index 1 the first header byte and the two CRC slots are excluded.
                var crc = CrcCalculate(totalBytes, totalBytes[1] + 6);
                // One extra zero byte is folded in after the frame bytes; the receiver must do the
                // same for the checksum to match.
                crc = CrcAccumulate(0x00, crc);
                // The CRC is stored low byte first in the last two frame positions.
                var b_1 = (byte)(crc & 0x00FF);
                var b_2 = (byte)(crc >> 0x08);
                totalBytes[totalBytes.Length - 2] = b_1;
                totalBytes[totalBytes.Length - 1] = b_2;

                // The sequence number is passed with the frame so the sender can pair this request
                // with its reply within the timeout.
                var reply = await UdpSender.Request(_seqCount, totalBytes, token, millSeconds);
                return (reply.Result, reply.ReplyData);
            }
            return (Result.Failed, null);
        }

        /// <summary>
        /// Starts from 0xFFFF and accumulates bytes 1 to length-1; a length below 1 returns the
        /// seed unchanged.
        /// </summary>
        static UInt16 CrcCalculate(byte[] pBuffer, int length)
        {
            if (length < 1)
            {
                return 0xffff;
            }

            UInt16 crc = 0xffff;
            for (int i = 1; i < length; i++)
            {
                crc = CrcAccumulate(pBuffer[i], crc);
            }

            return crc;
        }

        /// <summary>
        /// One byte step of the CRC-16/X.25 (MCRF4XX) checksum as used by MAVLink.
        /// </summary>
        static UInt16 CrcAccumulate(byte b, UInt16 crc)
        {
            unchecked
            {
                // The unchecked block keeps the shifts and casts from throwing under checked
                // arithmetic; bits above 8 or 16 are simply dropped.
                byte ch = (byte)(b ^ (byte)(crc & 0x00ff));
                ch = (byte)(ch ^ (ch << 4));
                return (UInt16)((crc >> 8) ^ (ch << 8) ^ (ch << 3) ^ (ch >> 4));
            }
        }

        private async Task GetAllFileCollectionAsync(CancellationToken token)
        {
            {
                // With no pages the current list is kept as it is and no thumbnail task starts.
                int pages = await PrireRaSelfCameraHelper.GetAllPages(_httpClient, _httpIpAddress);
                if (pages > 0)
                {
                    // The list is cleared only once the camera reported at least one page.
                    FileCollection.Clear();

                    // Producer/consumer: the page loop below enqueues each listed file, and a
                    // background task fetches thumbnails so the list appears before the thumbnails
                    // do.
                    var queueToPreDownload = new ConcurrentQueue<PrireRaCameraFileItem>();
                    bool bAllFileGot = false;
                    // Not awaited, so this method returns once listing is done while thumbnails
                    // keep loading.
                    Task.Run(async () =>
                    {
                        while (true)
                        {
                            // When the queue is empty the task waits in 100 ms steps until the
                            // listing loop sets bAllFileGot; it then ends once the queue has
                            // drained.
                            if (queueToPreDownload.Count == 0)
                            {
                                if (bAllFileGot)
                                {
                                    break;
                                }

                                try
                                {
                                    // A cancelled token ends the task at the next empty-queue
                                    // wait; the refresh command passes an empty token, so there
                                    // this only ends through bAllFileGot.
                                    await Task.Delay(100, token);
                                }
                                catch
                                {
                                    break;
                                }

                                continue;
                            }

                            if (!queueToPreDownload.TryDequeue(out var item)) continue;
                            // The key includes the folder so equal names in different folders keep
                            // separate thumbnails.
                            var thumbnailCacheKey = item.Folder + "/" + item.Name;
                            if (_mapThumbnailCache.TryGetValue(thumbnailCacheKey, out byte[] cachedBuffer))
                            {
                                item.Thumbnail = cachedBuffer;
                            }
                            else
                            {
                                try
                                {
                                    // Videos use the matching .jpg from the camera,
                                    // already-downloaded images are read from disk, and other
                                    // images are fetched remotely.
                                    if (item.IsVideo)
                                    {
                                        item.Thumbnail = await PrireRaSelfCameraHelper.DownloadFileAsBufferAsync(_httpClient, _httpIpAddress, item.ItemThumbnailRef);
                                    }
                                    else if (item.IsExisted)
                                    {
                                        item.Thumbnail = await PrireRaSelfCameraHelper.GetLocalJpgThumbnail(Path.Combine(_downloadPath, item.Name));
                                    }
                                    else
                                    {
                                        item.Thumbnail = await PrireRaSelfCameraHelper.GetRemotingJpgThumbnail(_httpIpAddress, item.ItemThumbnailRef);
                                    }
                                }
                                catch { }

                                // Failed fetches are swallowed and not cached, so they are tried
                                // again on the next refresh.
                                if (item.Thumbnail != null)
                                {
                                    _mapThumbnailCache[thumbnailCacheKey] = item.Thumbnail;
                                }
                            }
                        }
                    });

                    // Pages are requested one after another and files are added in page order.
                    for (int i = 0; i < pages; ++i)
                    {
                        var listFile = await PrireRaSelfCameraHelper.GetPageMediaInfoAsync(_httpClient, _httpIpAddress, i);
                        foreach (var item in listFile)
                        {
                            // Names containing path parts are skipped, so a downloaded file always
                            // lands directly in the download folder.
                            if (!IsPlainFileName(item.Name))
                            {
                                continue;
                            }

                            string extension = Path.GetExtension(item.Name);
                            // Only lowercase .avi and .jpg extensions are kept; any other file is
                            // skipped.
                            switch (extension)
                            {
                                case ".avi":
                                    // The video's thumbnail is a separate item for the same base
                                    // name with .jpg, in the same folder and page, e.g. "clip.avi"
                                    // uses "clip.jpg".
                                    var sThumbnailName = Path.GetFileNameWithoutExtension(item.Name);
                                    item.IsExisted = CheckIfFileDownloaded(item);
                                    item.ItemThumbnailRef = new PrireRaCameraFileItem
                                    {
                                        Name = sThumbnailName + ".jpg",
                                        Date = item.Date,
                                        Folder = item.Folder,
                                        PageIndex = item.PageIndex,
                                    };
                                    item.IsVideo = true;
                                    FileCollection.Add(item);

                                    queueToPreDownload.Enqueue(item);
                                    break;

                                case ".jpg":
                                    item.IsExisted = CheckIfFileDownloaded(item);
                                    // An image is its own thumbnail source.
                                    item.ItemThumbnailRef = item;
                                    FileCollection.Add(item);

                                    queueToPreDownload.Enqueue(item);
                                    break;
                            }
                        }
                    }

                    // Set only after the last page has been processed; the thumbnail task reads
                    // this captured variable to know it may stop.
                    bAllFileGot = true;
                }
            }
        }

        /// <summary>
        /// Downloads sequentially into the per-device folder, marking each item as existing once
        /// its download call returns; an exception stops the batch and reaches the caller.
        /// </summary>
        private async Task DownloadFileAsync(IEnumerable<PrireRaCameraFileItem> items)
        {
            // The folder is created even when the batch is empty.
            Directory.CreateDirectory(_downloadPath);

            if (items != null && items.Any())
            {
                // One source for the whole batch; cancelling it stops the current and the
                // remaining files.
                _ctsDownloadFile = new CancellationTokenSource();

                foreach (var item in items)
                {
                    item.IsDownloading = true;
                    item.DownloadPercent = 0;
                    await PrireRaSelfCameraHelper.DownloadFileAsync(_httpClient, _httpIpAddress, item,
                        Path.Combine(_downloadPath, item.Name), _ctsDownloadFile.Token);
                    item.DownloadPercent = 1;
                    item.IsDownloading = false;

                    item.IsExisted = true;
                }
            }
        }

        /// <summary>
        /// Accepts a bare file name only: "." and "..", invalid characters, and anything for which
        /// Path.GetFileName returns something different are rejected, e.g. "a\b.jpg" fails because
        /// GetFileName gives "b.jpg".
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name != "." && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name == Path.GetFileName(name);
        }

        /// <summary>
        /// A local file counts as downloaded only if it exists and both its last write time and its
        /// size equal the camera's values, so a partial file reports false.
        /// </summary>
        private bool CheckIfFileDownloaded(PrireRaCameraFileItem item)
        {
            var filename = Path.Combine(_downloadPath, item.Name);
            if (File.Exists(filename))
            {
                var info = new FileInfo(filename);
                return info.LastWriteTime == item.Date && info.Length == item.Size;
            }
            return false;
        }

        /// <summary>
        /// Reverse of the preset mapping: up to 800 gives 0, below 1200 gives 1, the rest 2; e.g.
        /// 900 gives 1 and 1500 gives 2.
        /// </summary>
        private void UpdateSelectedVideKbpsIndex(int videoKpbs)
        {
            int nSelectedIndex;
            if (videoKpbs <= 800)
            {
                nSelectedIndex = 0;
            }
            else if (videoKpbs < 1200)
            {
                nSelectedIndex = 1;
            }
            else
            {
                nSelectedIndex = 2;
            }
            // Writes the backing field to avoid the setter sending a new bitrate, and raises the
            // change only when the index differs.
            if (_SelectedVideoKbps != nSelectedIndex)
            {
                _SelectedVideoKbps = nSelectedIndex;
                RaisePropertyChanged(nameof(SelectedVideoKbps));
            }
        }

        // Handles the Tick event.
        private void Timer_Tick(object sender, EventArgs e)
        {
        }

        // Handles the DelayTickedAfterStopped event.
        private void Timer_DelayTickedAfterStopped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Raised for each status heartbeat from the camera; it mirrors recording and SD state into
        /// the base properties.
        /// </summary>
        private void PrireRaUdpSender_ReceivedHeartbeat(object sender, PrireRaUdpCameraStatusEventArgs e)
        {
            // Record mode is switched on when recording is seen but never switched off here.
            if (e.IsRecording)
            {
                IsRecordMode = true;
            }

            IsRecordingVideo = e.IsRecording;
            SDState = e.SDState;
            // No card means there is nothing to query, so SD info is marked done to release
            // anything waiting on it.
            if (SDState == SDState.None)
            {
                IsGettingSDInfoDone = true;
            }

            // Progress counts only FirmUpdate heartbeats that report activity while an update is
            // running, and stops at the maximum.
            if (e.Cmd == CMDTYPE.FirmUpdate && IsUpdatingFirmware && e.IsActing)
            {
                if (StepUpdatingFirmware < MaxStepUpdatingFirmware)
                {
                    StepUpdatingFirmware = StepUpdatingFirmware + 1;
                }
            }
        }

        /// <summary>
        /// Tells the player host which executable to run for a stream URL: rtsp, rtmp and http URLs
        /// use the bundled ffplay; other schemes leave the filename unset.
        /// </summary>
        protected override void PlayerHost_NeededProcessFilename(object sender, ProcNeededProcessFilenameEventArgs e)
        {
            // The URL is lowercased before parsing, so scheme matching is case-insensitive; a
            // relative or malformed URL makes the Uri constructor throw.
            var url = new Uri(e.URL.ToLower());
            var scheme = url.Scheme;
            if (scheme == "rtsp" || scheme == "rtmp" || scheme == "http")
            {
                e.Filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tools", "ffplay", "ffplay.exe");
            }
            // Firewall registration is requested for every URL, including schemes with no filename
            // set.
            e.IsTryToAddAppToFirewallIsNeeded = true;
        }

        /// <summary>
        /// Runs only while the view is open and the copter is connected; a running player is killed
        /// on this tick, and a stopped one is started.
        /// </summary>
        protected override async void DelayReloadTimer_Tick(object sender, EventArgs e)
        {
            var playerView = _procHostPlayer;
            if (IsOpened && playerView != null
                && ((ICopterStatus)SelectedCopterModel.Copter).IsConnected)
            {
                // Killing and starting happen on different ticks, so a running player is restarted
                // only if the timer ticks again.
                if (playerView.PlayerHost.IsProcessRunning)
                {
                    playerView.PlayerHost.Kill();
                    await Task.Delay(1000);
                }
                else
                {
                    // The player host is started on the UI thread; the lambda is not awaited by
                    // this handler.
                    RunOnUIThread(async () =>
                    {
                        await playerView.PlayerHost.StartProcessAndPlay(playerView.Source);
                    });
                }
            }

            // The timer stops itself after one tick whatever branch ran.
            if (sender is DispatcherTimer timer)
            {
                timer.Stop();
            }
        }
    }
}
