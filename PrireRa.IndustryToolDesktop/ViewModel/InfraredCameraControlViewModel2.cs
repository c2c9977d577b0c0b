/*
 * Drives an infrared camera view in one of two modes, chosen once in TryInit by whether the copter
 * reaches an extranet service node. In server mode the stream plays through an FFPlay host, and
 * commands go as form-encoded HTTP posts to the data-forwarding server. A background loop polls
 * that server about once a second for palette and recording state. In local mode the stream is an
 * RTSP address on the device's local IP, played by an InfraredCameraPlayerHost. That host takes
 * commands directly and reports temperatures and operation results through events, and a 200 ms
 * timer asks it for frame temperatures.
 */
using PrireRa;
using PrireRa.Copters;
using PrireRa.ImageControl;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using TalkBoxedFoundation.Utility;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class InfraredCameraControlViewModel2 : CameraControlViewModelBase
    {
        #region 属性
        /// <summary>
        /// Pixel coordinates of the point being measured; PlayerHost_GotPointTemp accepts a reading
        /// only when its X and Y equal these values.
        /// </summary>
        private int _PointX;
        public int PointX
        {
            get { return _PointX; }
            set { Set(nameof(PointX), ref _PointX, value); }
        }

        private int _PointY;
        public int PointY
        {
            get { return _PointY; }
            set { Set(nameof(PointY), ref _PointY, value); }
        }

        private float _TemperatureOfPoint;
        public float TemperatureOfPoint
        {
            get { return _TemperatureOfPoint; }
            set { Set(nameof(TemperatureOfPoint), ref _TemperatureOfPoint, value); }
        }

        /// <summary>
        /// The frame temperature statistics are written only by PlayerHost_GotTempState, so in
        /// server mode nothing in this class updates them.
        /// </summary>
        private float _MaxTempInOneFrame;
        public float MaxTempInOneFrame
        {
            get { return _MaxTempInOneFrame; }
            set { Set(nameof(MaxTempInOneFrame), ref _MaxTempInOneFrame, value); }
        }

        private float _MinTempInOneFrame;
        public float MinTempInOneFrame
        {
            get { return _MinTempInOneFrame; }
            set { Set(nameof(MinTempInOneFrame), ref _MinTempInOneFrame, value); }
        }

        private float _AvgTempInOneFrame;
        public float AvgTempInOneFrame
        {
            get { return _AvgTempInOneFrame; }
            set { Set(nameof(AvgTempInOneFrame), ref _AvgTempInOneFrame, value); }
        }

        private bool _IsRequesting;
        public bool IsRequesting
        {
            get { return _IsRequesting; }
            set { Set(nameof(IsRequesting), ref _IsRequesting, value); }
        }

        /// <summary>
        /// -1 marks the palette as not yet known; the server-mode polling loop keeps querying the
        /// palette only while the value is still -1.
        /// </summary>
        private int _ColorBoardID = -1;
        public int ColorBoardID
        {
            get { return _ColorBoardID; }
            set
            {
                // Set returns true only when the value actually changes, so assigning the same
                // palette id again sends no command to the camera.
                if (Set(nameof(ColorBoardID), ref _ColorBoardID, value))
                {
                    SetColorBar((byte)_ColorBoardID);
                }
            }
        }

        /// <summary>
        /// The four offsets locate the hottest and coldest pixels of the last frame, copied from
        /// GotTempState events.
        /// </summary>
        private int _MaxTempOffsetX;
        public int MaxTempOffsetX
        {
            get { return _MaxTempOffsetX; }
            set { Set(nameof(MaxTempOffsetX), ref _MaxTempOffsetX, value); }
        }

        private int _MaxTempOffsetY;
        public int MaxTempOffsetY
        {
            get { return _MaxTempOffsetY; }
            set { Set(nameof(MaxTempOffsetY), ref _MaxTempOffsetY, value); }
        }

        private int _MinTempOffsetX;
        public int MinTempOffsetX
        {
            get { return _MinTempOffsetX; }
            set { Set(nameof(MinTempOffsetX), ref _MinTempOffsetX, value); }
        }

        private int _MinTempOffsetY;
        public int MinTempOffsetY
        {
            get { return _MinTempOffsetY; }
            set { Set(nameof(MinTempOffsetY), ref _MinTempOffsetY, value); }
        }

        /// <summary>
        /// Set to true only on the local RTSP path in TryInit.
        /// </summary>
        private bool _IsSupportedTempAvgInfo;
        public bool IsSupportedTempAvgInfo
        {
            get { return _IsSupportedTempAvgInfo; }
            set { Set(nameof(IsSupportedTempAvgInfo), ref _IsSupportedTempAvgInfo, value); }
        }

        /// <summary>
        /// The stream address assigned to the player in TryInit; RefreshImageAsync reassigns this
        /// same value to reload the stream.
        /// </summary>
        private string _strUrl;

        // 红外相机的登录账号(与 013 播放器登录所用相同)
        private const string RemoteUserName = "admin";
        private const string RemotePassword = "admin";

        /// <summary>
        /// Host and port used by ConstructHttpURL; in server mode they come from splitting
        /// DataForwardingServerURL at ':'.
        /// </summary>
        private string _ipRemoteForControl;

        private int _portRemoteForControl;

        /// <summary>
        /// Mode switch fixed in TryInit; nearly every command, callback and player choice below
        /// branches on it.
        /// </summary>
        private bool _isConnectedServer;

        private readonly PrireRaLTEHttpClient _httpClient;

        /// <summary>
        /// Created per TryInit in server mode; cancelling it ends StartIntervalLoop's polling.
        /// </summary>
        private CancellationTokenSource _ctsLoop;

        /// <summary>
        /// Fires on a thread-pool thread every 200 ms once started, which happens only in local
        /// mode.
        /// </summary>
        private readonly System.Timers.Timer _timer = new System.Timers.Timer();

        #endregion

        public InfraredCameraControlViewModel2(
            System.Threading.SynchronizationContext uiContext,
            PrireRa.Copters.EHCopter.LoadDevice loadDevice)
            : base(uiContext, loadDevice)
        {
            // Passed to TryGetDevicePreIP in TryInit to build the device's local address.
            _ipLastNum = 13;
            _httpClient = new PrireRaLTEHttpClient();

            _timer.Interval = 200;
            _timer.Elapsed += Timer_Elapsed;
            _isSupportedRtmp = false;
        }

        public async override Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            // The mode is decided before base.TryInit, so it is already set if base initialisation
            // leads to OnCreatePlayHost, which picks the host type from it.
            _isConnectedServer = IsConnectedExtranetServer(copterModel, out ServiceNode serviceNode);

            if (await base.TryInit(copterModel, token))
            {
                // Returns true whenever base init succeeds and the view is a
                // ProcessPlayHostPlayer, even if no local prefix IP is found; in that case no
                // source is set and neither the loop nor the timer starts.
                var playerView = ImageView as ProcessPlayHostPlayer;

                if (playerView != null)
                {
                    if (TryGetDevicePreIP(copterModel, _ipLastNum, out string preLocalIP))
                    {
                        if (_isConnectedServer)
                        {
                            // The service node supplies a format string whose {0} is filled with
                            // RequestCopterID to form the stream address.
                            var url = GetServiceImageURLFormat(serviceNode);
                            _strUrl = string.Format(url, copterModel.RequestCopterID);

                            RunOnUIThread(
                                () =>
                                {
                                    playerView.Source = _strUrl;
                                },
                                false);

                            if (_isConnectedServer)
                            {
                                var ipPort = serviceNode.DataForwardingServerURL?.Split(':');

                                // The endpoint is accepted only as exactly "host:port" with an
                                // integer port; any other shape leaves the control host null and
                                // the port 0, so later requests target an unusable URL and fail.
                                if (ipPort != null && ipPort.Length == 2 && int.TryParse(ipPort[1], out var port))
                                {
                                    _ipRemoteForControl = ipPort[0];
                                    _portRemoteForControl = port;
                                }
                            }
                            else
                            {
                                _ipRemoteForControl = preLocalIP;
                                _portRemoteForControl = 80;
                            }

                            // The handler is attached before Init so that it can send the owner
                            // line on the connection Init builds.
                            _httpClient.ConnectionBuilt += HttpClient_ConnectionBuilt;
                            _httpClient.Init();

                            _ctsLoop = new CancellationTokenSource();

                            StartIntervalLoop(_ctsLoop.Token);
                        }
                        else
                        {
                            // Only the local host reports frame averages, hence the flag is raised
                            // on this branch alone.
                            IsSupportedTempAvgInfo = true;

                            _strUrl = $"rtsp://{RemoteUserName}:{RemotePassword}@{preLocalIP}";

                            RunOnUIThread(
                                () =>
                                {
                                    playerView.Source = _strUrl;
                                },
                                false);

                            // Starts the 200 ms temperature polling served by Timer_Elapsed.
                            _timer?.Start();
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Identifies the copter to the forwarding server by writing "ConnOwner:" plus
        /// RequestCopterID, encoded with Encoding.Default (the system ANSI code page), as soon as a
        /// connection is built.
        /// </summary>
        private void HttpClient_ConnectionBuilt(NetworkStream ns)
        {
            if (_isConnectedServer)
            {
                var copterModel = SelectedCopterModel;
                if (copterModel != null)
                {
                    var str = $"ConnOwner:{copterModel.RequestCopterID}";
                    var bufs = Encoding.Default.GetBytes(str);
                    ns.Write(bufs, 0, bufs.Length);
                }
            }
        }

        public async override Task RefreshImageAsync()
        {
            var playerView = _procHostPlayer;

            if (playerView != null)
            {
                // Clearing the source first makes the next assignment a change from null to the
                // URL rather than the same value again; the waits give the player about one second
                // in total to drop and reopen the stream.
                playerView.Source = null;

                await Task.Delay(200);

                playerView.Source = _strUrl;

                await Task.Delay(800);
            }
        }

        protected override ProcessPlayHostBase OnCreatePlayHost()
        {
            // The server stream is played by FFPlay and gives no temperature data, so only the
            // local host gets the temperature and status event handlers, which Dispose detaches
            // again.
            if (_isConnectedServer)
                return new FFPlayPlayerHost();
            else
            {
                var hostPlayer = new InfraredCameraPlayerHost();

                hostPlayer.GotPointTemp += PlayerHost_GotPointTemp;

                hostPlayer.GotTempState += PlayerHost_GotTempState;

                hostPlayer.ReportedCameraOperation += PlayerHost_ReportedCameraOperation;

                hostPlayer.ReportedColorIDAndRecordingStatus += PlayerHost_ReportedColorIDAndRecordingStatus;
                return hostPlayer;
            }
        }

        protected override async Task StartRecordVideoToSD()
        {
            // RequestingForRecording brackets the whole request; in server mode the post's result
            // is ignored, and the recording flags are updated later by GetStateAsync in the
            // polling loop.
            RequestingForRecording = true;

            if (_isConnectedServer)
            {
                List<KeyValuePair<string, string>> postParams
                    = new List<KeyValuePair<string, string>>()
                    {
                        new KeyValuePair<string, string>("COMMON", "VIDEO0"), //只支持此命令
                    };

                await SendHttpPostRequest(
                    ConstructHttpURL(true, "startReocrd"),
                    postParams);
            }
            else
            {
                var playerView = _procHostPlayer;
                // Locally the command is only issued here; its outcome arrives through
                // ReportedCameraOperation.
                if (playerView?.PlayerHost is InfraredCameraPlayerHost hostPlayer)
                    hostPlayer.StartRecordingToSD();
            }

            RequestingForRecording = false;
        }

        protected override async Task StoptRecordVideoToSD()
        {
            RequestingForRecording = true;

            if (_isConnectedServer)
            {
                List<KeyValuePair<string, string>> postParams
                    = new List<KeyValuePair<string, string>>()
                    {
                        new KeyValuePair<string, string>("COMMON", "VIDEO1"), //只支持此命令
                    };

                // Stopping uses the same startReocrd action as starting; only the COMMON value
                // differs, VIDEO1 against VIDEO0.
                await SendHttpPostRequest(
                    ConstructHttpURL(true, "startReocrd"),
                    postParams);
            }
            else
            {
                var playerView = _procHostPlayer;
                if (playerView?.PlayerHost is InfraredCameraPlayerHost hostPlayer)
                    hostPlayer.StopRecordingToSD();
            }

            RequestingForRecording = false;
        }

        protected override async Task TakePhotoToSD()
        {
            RequestingForTakingPhoto = true;

            if (_isConnectedServer)
            {
                List<KeyValuePair<string, string>> postParams
                    = new List<KeyValuePair<string, string>>()
                    {
                        new KeyValuePair<string, string>("COMMON", "STARTPHOTO"),
                    };

                // The shutter sound plays only when the server answers HTTP 200; locally it is
                // played later by PlayerHost_ReportedCameraOperation on success.
                if (await SendHttpPostRequest(ConstructHttpURL(true, "startReocrd"), postParams))
                {
                    PlayTakePicSound();
                }
            }
            else
            {
                var playerView = _procHostPlayer;

                if (playerView?.PlayerHost is InfraredCameraPlayerHost hostPlayer)
                    hostPlayer.TakePicToSD();
            }

            RequestingForTakingPhoto = false;
        }

        /// <summary>
        /// Called from the ColorBoardID setter, so palette values read back from the camera are
        /// also sent back to it. The server path posts a body such as
        /// COMMON=SETPALETTE&amp;COMMONVALUE=3, and the local path passes the int field rather than
        /// the byte argument.
        /// </summary>
        private async void SetColorBar(byte colorBar)
        {
            if (_isConnectedServer)
            {
                List<KeyValuePair<string, string>> postParams
                    = new List<KeyValuePair<string, string>>()
                    {
                        new KeyValuePair<string, string>("COMMON", "SETPALETTE"),
                        new KeyValuePair<string, string>("COMMONVALUE", colorBar.ToString()),
                    };

                await SendHttpPostRequest(ConstructHttpURL(true, "getParameters"), postParams);
            }
            else
            {
                if (_procHostPlayer != null)
                    (_procHostPlayer.PlayerHost as InfraredCameraPlayerHost)?.ChangeColorID(_ColorBoardID);
            }
        }

        #region 获取网络红外的HTTP接口数据

        /// <param name="postParams">有序集合</param>
        private async Task<bool> SendHttpPostRequest(string url, List<KeyValuePair<string, string>> postParams)
        {
            // The body joins pairs in list order with '&' and no URL encoding; for example, VIDEO0
            // gives "COMMON=VIDEO0". It returns true only on an HTTP 200 response, and false on an
            // empty URL, any other status or any exception.
            if (!string.IsNullOrEmpty(url))
            {
                StringBuilder sbPostParams = new StringBuilder();

                for (int i = 0; i < postParams.Count; i++)
                {
                    sbPostParams.AppendFormat(@"{0}={1}{2}", postParams[i].Key, postParams[i].Value, i < postParams.Count - 1 ? "&" : string.Empty);
                }

                try
                {
                    const int reqTimeout = 5000; // 超时5秒

                    var response = await _httpClient.RequestAsync(
                        url,
                        PrireRaLTEHttpClient.METHOD_POST,
                        Encoding.UTF8, ConstructCookieValue(), sbPostParams.ToString(), null, true, reqTimeout);

                    return response != null && response.StatusCode == HttpStatusCode.OK;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the response text on HTTP 200, and null on an empty URL, any other status,
        /// timeout or exception; callers treat null as "skip this poll".
        /// </summary>
        private async Task<string> SendHttpGetRequest(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    const int reqTimeout = 5000; // 超时5秒

                    var response = await _httpClient.RequestAsync(
                        url,
                        PrireRaLTEHttpClient.METHOD_GET,
                        Encoding.UTF8, ConstructCookieValue(), null, null, true, reqTimeout);

                    return response != null && response.StatusCode == HttpStatusCode.OK
                        ? response.ResponseText
                        : null;
                }
                catch (Exception ex)
                {
                    return null;
                }
            }

            return null;
        }

        private string ConstructHttpURL(bool isControlOrConfig, string subJectValue)
        {
            var ipcmd = isControlOrConfig ? "control" : "config";

            var url = $"http://{_ipRemoteForControl}:{_portRemoteForControl}/{ipcmd}?action={subJectValue}";

            return url;
        }

        private static string ConstructCookieValue()
        {
            return "isuPlayer01";
        }

        /// <summary>
        /// Decodes the whole body before splitting it at '&amp;' and '='. For example,
        /// "COMMON=SETPALETTE&amp;COMMONVALUE=3" yields two pairs in order, items without '=' are
        /// dropped, text after a second '=' is lost, and duplicate keys are all kept.
        /// </summary>
        private static void DecodeAsKeyValueParams(string content, out List<KeyValuePair<string, string>> parms)
        {
            content = HttpUtility.UrlDecode(content);
            parms = new List<KeyValuePair<string, string>>();
            string[] pairs = content.Split('&');
            foreach (string item in pairs)
            {
                string[] f = item.Split('=');
                if (f.Length >= 2)
                {
                    parms.Add(new KeyValuePair<string, string>(f[0].Trim(), f[1].Trim()));
                }
            }
        }

        #endregion

        #region 定时查询与参数设置

        /// <summary>
        /// Runs detached on the thread pool and is not awaited. Each pass takes about one second:
        /// if the requests took 300 ms, it waits 700 ms, and if they took over 1000 ms, the next
        /// pass starts at once. Cancelling during the wait throws TaskCanceledException, which ends
        /// the loop.
        /// </summary>
        private void StartIntervalLoop(CancellationToken token)
        {
            Task.Run(
                 async () =>
                 {
                     var watch = new Stopwatch();

                     while (!token.IsCancellationRequested)
                     {
                         watch.Restart();

                         if (ColorBoardID == -1) await GetColorBarAsync();

                         await GetStateAsync();

                         watch.Stop();

                         try
                         {
                             var delay = 1000 - watch.ElapsedMilliseconds;

                             if (delay > 0) await Task.Delay((int)delay, token);
                         }
                         catch (TaskCanceledException ex) { break; }
                     }
                 }
            );
        }

        private async Task GetColorBarAsync()
        {
            var strResp = await SendHttpGetRequest(ConstructHttpURL(true, "getParameters"));
            if(strResp != null)
            {
                DecodeAsKeyValueParams(strResp, out List<KeyValuePair<string, string>> parms);

                foreach (var p in parms)
                {
                    // Every COMMONVALUE entry that parses is assigned, so the last one wins, and
                    // each assignment goes through the setter and SetColorBar.
                    if (p.Key == "COMMONVALUE")
                    {
                        if (int.TryParse(p.Value, out int colorBarID))
                        {
                            ColorBoardID = colorBarID;
                        }
                    }
                }
            }
        }

        private async Task GetStateAsync()
        {
            var strResp = await SendHttpGetRequest(ConstructHttpURL(true, "getVideoState"));
            if(strResp != null)
            {
                DecodeAsKeyValueParams(strResp, out List<KeyValuePair<string, string>> parms);

                // With no COMMONVALUE key, FirstOrDefault gives a default pair whose Value is
                // null, which counts as not recording.
                var kvp = parms.FirstOrDefault(x => x.Key == "COMMONVALUE");

                if (kvp.Value == "1" || kvp.Value == "2")
                {
                    // IsRecordMode is raised here but never lowered by this method.
                    IsRecordMode = true;
                    IsRecordingVideo = true;
                }
                else
                {
                    IsRecordingVideo = false;
                }
            }
        }

        private async Task GetSDStateAsync()
        {
            var strResp = await SendHttpGetRequest(ConstructHttpURL(true, "getCardbarState"));
            if(strResp != null)
            {
                // Expects exactly six space-separated fields, with the capacity in field 2, the
                // free space in field 3 and a state code in field 4.
                var params2 = HttpUtility.UrlDecode(strResp).Split(' ');

                if (params2.Length == 6 
                    &&int.TryParse(params2[2], out int capacity)
                    &&int.TryParse(params2[3], out int surplus))
                {
                    // For example, capacity 30720 and surplus 15360 give Capacity 30, from
                    // 30720/1024, and SDPercent 50, from 15360*100/30720.
                    Capacity = (ushort)((float)capacity / 1024);

                    SDPercent = (byte)((float)surplus * 100f / capacity);

                    if (int.TryParse(params2[4], out int sdState))
                    {
                        switch (sdState)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 5:
                            case 6:
                                SDState = SDState.NotFull;
                                break;
                            case 3:
                                SDState = SDState.None;
                                break;
                            case 4:
                                SDState = SDState.Full;
                                break;
                            // Codes outside 0 to 6 leave SDState as it was, but
                            // IsGettingSDInfoDone is still set below.
                            default:
                                break;
                        }
                    }

                    IsGettingSDInfoDone = true;
                }
            }
        }

        /// <summary>
        /// The zoom is posted under the same getParameters action used for the palette, with
        /// COMMON=SetContinuouszoom.
        /// </summary>
        private async Task SetZoomAsync(float level)
        {
            List<KeyValuePair<string, string>> postParams
                = new List<KeyValuePair<string, string>>()
                {
                    new KeyValuePair<string, string>("COMMON", "SetContinuouszoom"),
                    new KeyValuePair<string, string>("COMMONVALUE", level.ToString()),
                };

            await SendHttpPostRequest(ConstructHttpURL(true, "getParameters"), postParams);
        }

        /// <summary>
        /// Only the arguments that are supplied become fields, so a call with no arguments posts an
        /// empty body; it is the one request that uses the config path.
        /// </summary>
        private async Task SetAlarmAsync(bool? bEnabled = null, int? threshold = null, int? targetSize = null)
        {
            List<KeyValuePair<string, string>> postParams
                = new List<KeyValuePair<string, string>>();

            if (bEnabled.HasValue)
                postParams.Add(new KeyValuePair<string, string>("COMMON",(bEnabled.Value ? 1 : 0).ToString()));

            if (threshold.HasValue)
                postParams.Add(new KeyValuePair<string, string>("TempThreshold", threshold.Value.ToString()));

            if (targetSize.HasValue)
                postParams.Add(new KeyValuePair<string, string>("TargetSize", targetSize.Value.ToString()));

            await SendHttpPostRequest(ConstructHttpURL(false, "autoalarmSetting"), postParams);
        }

        private async Task SetDeviceDatetimeAsync()
        {
            List<KeyValuePair<string, string>> postParams
                = new List<KeyValuePair<string, string>>();

            // Sends the PC's local time in GLOBAL.DATE_TIME_FORMAT_PLUS.
            postParams.Add(new KeyValuePair<string, string>("dateValue", DateTime.Now.ToString(GLOBAL.DATE_TIME_FORMAT_PLUS)));

            await SendHttpPostRequest(ConstructHttpURL(true, "startReocrd"), postParams);
        }
        #endregion

        protected override void PlayerHost_NeededProcessFilename(object sender, ProcNeededProcessFilenameEventArgs e)
        {
            if (_isConnectedServer)
            {
                // Server mode selects ffplay.exe for http or https addresses and local mode
                // selects MediaPlayerController.exe for rtsp. Any other scheme leaves Filename
                // unchanged, and the firewall flag is set in every case that reaches the end.
                Uri myUri = new Uri(e.URL.ToLower());

                var strScheme = myUri.Scheme;

                if (strScheme == "http" || strScheme == "https")
                {
                    e.Filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffplay.exe");
                }
            }
            else
            {
                try
                {
                    // An unparsable URL is swallowed on this branch, leaving Filename untouched.
                    Uri myUri = new Uri(e.URL);
                    var strScheme = myUri.Scheme.ToLower();
                    if (strScheme == "rtsp")
                    {
                        e.Filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MediaPlayerController.exe");
                    }
                }
                catch (Exception)
                {
                }
            }

            e.IsTryToAddAppToFirewallIsNeeded = true;
        }

        protected override async void DelayReloadTimer_Tick(object sender, EventArgs e)
        {
            // In server mode each tick does one step while the view is open and the copter is
            // connected. It kills a running player and waits one second, or starts the player on
            // the UI thread if none is running. It then stops the timer when that timer is a
            // DispatcherTimer.
            if (_isConnectedServer)
            {
                var playerView = _procHostPlayer;

                if (IsOpened)
                {
                    playerView = _procHostPlayer;

                    if (playerView != null && SelectedCopterModel.Copter.IsConnected)
                    {
                        if (playerView.PlayerHost.IsProcessRunning)
                        {
                            playerView.PlayerHost.Kill();
                            await Task.Delay(1000);
                        }
                        else
                        {
                            RunOnUIThread(
                                async () =>
                                {
                                    await playerView.PlayerHost.StartProcessAndPlay(playerView.Source);
                                },
                                false);
                        }
                    }
                }

                if (sender is System.Windows.Threading.DispatcherTimer timer)
                {
                    timer.Stop();
                }
            }
            else
            {
                base.DelayReloadTimer_Tick(sender, e);
            }
        }

        private void PlayerHost_GotTempState(object sender, InfraredCameraPlayerHost.GotTempStateEventArgs e)
        {
            MinTempInOneFrame = e.MinTemp;
            MaxTempInOneFrame = e.MaxTemp;
            AvgTempInOneFrame = e.AvgTemp;
            MaxTempOffsetX = e.OffsetX_MaxTemp;
            MaxTempOffsetY = e.OffsetY_MaxTemp;
            MinTempOffsetX = e.OffsetX_MinTemp;
            MinTempOffsetY = e.OffsetY_MinTemp;
        }

        private void PlayerHost_GotPointTemp(object sender, InfraredCameraPlayerHost.GotPointTempEventArgs e)
        {
            // Readings for any other point are dropped, so a late reply for a previously selected
            // point cannot overwrite the current one.
            if (e.X == PointX && e.Y == PointY)
            {
                TemperatureOfPoint = e.Temp;
            }
        }

        private void PlayerHost_ReportedColorIDAndRecordingStatus(object sender, InfraredCameraPlayerHost.ReportedColorIDAndRecordingStatusEventArgs e)
        {
            // Assigning the reported palette goes through the setter, which calls SetColorBar and
            // so ChangeColorID on the host whenever the id changes.
            ColorBoardID = e.ColorbarID;
            IsRecordingVideo = e.IsRecording;
        }

        private void PlayerHost_ReportedCameraOperation(object sender, InfraredCameraPlayerHost.ReportedOperationResultEventArgs e)
        {
            // Each succeeded command plays its sound and updates the recording flags, a failed
            // command changes nothing, and unknown commands are ignored.
            switch (e.Command)
            {
                case InfraredCameraPlayerHost.WIN32_WndMessage_Ex.StartRecording:
                    if (e.IsSucceeded)
                    {
                        PlayStartRecordingSound();
                        IsRecordingVideo = true;
                        IsRecordMode = true;
                    }
                    break;
                case InfraredCameraPlayerHost.WIN32_WndMessage_Ex.StopRecording:
                    if (e.IsSucceeded)
                    {
                        PlayStopRecordingSound();
                        IsRecordingVideo = false;
                        IsRecordMode = false;
                    }
                    break;
                case InfraredCameraPlayerHost.WIN32_WndMessage_Ex.TakePic:
                    if (e.IsSucceeded)
                    {
                        PlayTakePicSound();
                        IsRecordMode = false;
                    }
                    break;
                default:
                    break;
            }
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Reads the host into a local once so that a concurrent change to _procHostPlayer
            // cannot affect the checks; the temperatures come back through GotTempState.
            var playerView = _procHostPlayer;

            if (playerView != null)
            {
                if (playerView.PlayerHost is InfraredCameraPlayerHost hostPlayer)
                    hostPlayer?.GetTempState();
            }
        }

        public override void Dispose()
        {
            // Teardown stops both modes' background work: the HTTP client is disposed and its
            // handler detached, the polling loop is cancelled, the local host's events are removed
            // and the 200 ms timer is stopped.
            base.Dispose();

            _httpClient.Dispose();
            _httpClient.ConnectionBuilt -= HttpClient_ConnectionBuilt;

            _ctsLoop?.Cancel();

            var playerView = _procHostPlayer;

            if (playerView != null)
            {
                if (playerView.PlayerHost is InfraredCameraPlayerHost hostPlayer)
                {
                    hostPlayer.GotPointTemp -= PlayerHost_GotPointTemp;
                    hostPlayer.GotTempState -= PlayerHost_GotTempState;
                    hostPlayer.ReportedCameraOperation -= PlayerHost_ReportedCameraOperation;
                    hostPlayer.ReportedColorIDAndRecordingStatus -= PlayerHost_ReportedColorIDAndRecordingStatus;
                }
            }

            _timer?.Stop();
            _timer.Elapsed -= Timer_Elapsed;
        }
    }
}
