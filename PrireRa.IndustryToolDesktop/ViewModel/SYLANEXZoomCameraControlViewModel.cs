/*
 * Drives a zoom camera through a ViscaSender. TryInit picks either a data-forwarding service or
 * the device's own address, points the video player at a stream URL and connects the UDP control
 * channel. It then reads SD card status and sets the device clock. Zoom and focus commands are
 * sent on press. On release a stop is sent, then repeated by a 50 ms timer up to ten more times,
 * guarded by four release flags that every start command clears. When the player process exits
 * while the copter stays connected, it is reloaded after a delay.
 */
namespace PrireRa.IndustryToolDesktop.ViewModel
{
    using PrireRa.Copters;
    using PrireRa.ImageControl;
    using PrireRa.IndustryToolDesktop.Helpers;
    using PrireRa.IndustryToolDesktop.Managers;
    using PrireRa.IndustryToolDesktop.Models;
    using NLog;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;

    public class SYLANEXZoomCameraControlViewModel : ZoomCameraControlViewModelBase
	{
		/// <summary>
		/// Repeats stop commands after a zoom or focus button is released; ticks every 50 ms until
		/// Timer_Tick stops it when RetryTimes runs out.
		/// </summary>
		private readonly System.Timers.Timer _timer;
		
		/// <summary>
		/// One release flag per motion: each Stop* method sets its own flag and each Start* method
		/// clears all four, so Timer_Tick resends stop only for motions released since the last
		/// start.
		/// </summary>
		private bool _isReleasedZoomInJustNow;

		private bool _isReleasedZoomOutJustNow;

		private bool _isReleasedFocusNearJustNow;

		private bool _isReleasedFocusFarJustNow;

		/// <summary>
		/// Ticks left in the current resend window; each Stop* method resets it to 10, so at 50 ms
		/// per tick a release is followed by about half a second of repeated stops.
		/// </summary>
		private int RetryTimes = 10;


		/// <summary>
		/// Stream URL chosen by TryInit and reused by RefreshImageAsync.
		/// </summary>
		private string _strUrl;
        /// <summary>
        /// OnCreatePlayHost reads this flag, so it is assigned before base.TryInit is awaited.
        /// </summary>
        private bool _isConnectedServer = false;


        public SYLANEXZoomCameraControlViewModel(System.Threading.SynchronizationContext uiContext, EHCopter.LoadDevice loadDevice)
			: base(uiContext, loadDevice)
		{
			_timer = new System.Timers.Timer();
			_timer.Interval = 50;
            _timer.Elapsed += Timer_Tick;
    
			UdpSender = new ViscaSender();
			IsShowAblum = true;
			_isSupportedRtmp = false;
            // _ipLastNum is passed to TryGetDevicePreIP to build the direct address, and it is
            // sent as the heartbeat's last byte when the forwarding service handles several
            // devices.
            this._ipLastNum = 11;

        }

 
		public override async Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
		{
            //是否使用的数据转发服务
            _isConnectedServer = IsConnectedExtranetServer(copterModel, out ServiceNode serviceNode);
            await base.TryInit(copterModel, token);

            try
            {
                // A FakeCopter2 goes through the forwarding service like an extranet connection
                // and uses a fixed id in place of the copter's request id.
                var isSimulation = copterModel.Copter is FakeCopter2;

                var id = isSimulation ? "llpj_test" : copterModel.RequestCopterID;

                var player = ImageView as ProcessPlayHostPlayer;

                string ip = null;

                var port = 0;

                if (player is not null)        
                {
                    if (isSimulation || _isConnectedServer)
                    {
                        // The forwarding address must split on ':' into exactly two parts. For
                        // host:9000 the host must pass IsIpString and 9000 becomes the control
                        // port, else init fails; any other shape leaves ip and port unset.
                        var strs = serviceNode.DataForwardingServerURL?.Split(':');

                        if (strs is not null && strs.Length == 2)
                        {
                            if (Helpers.IpCheckHelper.IsIpString(strs[0]) && int.TryParse(strs[1], out var p))
                            {
                                ip = strs[0];

                                port = p;
                            }
                            else
                            {
                                return false;
                            }
                        }

                        // The service's format string receives id as its {0} argument to build the
                        // stream URL.
                        var strFormat = GetServiceImageURLFormat(serviceNode);

                        _strUrl = string.Format(strFormat, id);
                    }
                    else
                    {
                        // In direct mode the control channel goes to port 8100 on the derived
                        // device address, and the MJPEG stream is read from port 8627 on the same
                        // host.
                        if (!TryGetDevicePreIP(copterModel, _ipLastNum, out ip))
                        {
                            return false;
                        }

                        port = 8100;

                        _strUrl = "http://" + ip + ":8627/home/0/mjpeg";
                    }

                    // Source belongs to a UI element, so it is assigned through RunOnUIThread.
                    RunOnUIThread(() =>
                    {
                        player.Source = _strUrl;
                    });
                }

                // A non-positive local port means none could be reserved, and init fails before
                // Connect is called.
                var localPort = LocalPortHelper.GetNext();

                if (localPort <= 0)
                {
                    return false;
                }

                UdpSender.Connect(ip, port, localPort);


                if (_isConnectedServer) //当前连接的是转发服务，由于转发服务支持多设备，需要传ip最后一位
                {
                    if (serviceNode.IsDFSSupportedMultiDevices)//转发支持多设备
                    {
                        // Without multi-device support, _lastBytes keeps the value it already had.
                        _lastBytes = this._ipLastNum;
                    }
                    UdpSender.StartSendingHeartbeatLoop(id, _lastBytes);
                }

                // SD status is optional: a null reply only sets IsGettingSDInfoDone to false, and
                // init still succeeds.
                var sender = UdpSender as ViscaSender;
                var sdInfo = await sender.GetSDInfo(token);
                if (sdInfo is not null)
                {
                    this.Capacity = sdInfo.Capacity;
                    SDPercent = sdInfo.PercentInUsed;
                    // Statuses not listed here leave SDState unchanged.
                    switch (sdInfo.Status)
                    {
                        case SDCardStatus.None:
                            SDState = SDState.None;
                            break;
                        case SDCardStatus.Inserted:
                        case SDCardStatus.Loaded:
                        case SDCardStatus.InsertedAndLoaded:
                            SDState= SDState.NotFull;
                            break;
                    }
                    IsGettingSDInfoDone = true;
                }
                else
                {
                    IsGettingSDInfoDone = false;
                    LogHelper.MainLog.Debug($"获取sd卡相关信息失败！！！");
                }

                // A failed clock sync is only logged and does not fail init.
                if (!await sender.SetDeviceTime(DateTime.Now, token))
                {
                    LogHelper.MainLog.Debug($"设置设备时间失败");
                }

                return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                // Only socket errors become false; any other exception reaches the caller.
                return false;
            }

        }

		public override void Dispose()
		{
			base.Dispose();

            // Detaches Timer_Tick and halts any resend window still running.
            _timer.Elapsed -= Timer_Tick;
			_timer.Stop();
        }

		public override async Task RefreshImageAsync()
		{
			// Does nothing until a player host exists. The source is cleared and set again with
			// waits of 200 ms and 800 ms, so callers awaiting this wait about one second in total.
			var player = _procHostPlayer;
			if (player is not null)
			{
				player.Source = null;
				await Task.Delay(200);  //先要清掉
				player.Source = _strUrl;
				await Task.Delay(800);  //2020-06-04 需要重刷->否则界面部分区域刷不到
			}
		}



        /// <summary>
        /// Forwarded streams are shown with FFPlayPlayerHost. Direct connections use GalreNixHost,
        /// which TakePhotoToSD also uses for a local screenshot.
        /// </summary>
        protected override ProcessPlayHostBase OnCreatePlayHost()
        {
            if (_isConnectedServer)
                return new FFPlayPlayerHost();//转发服务使用ffplay显示图像

            return new GalreNixHost();
        }
        


        protected override async Task StartRecordVideoToSD()
        {
            LogHelper.MainLog.Debug("开启录像");

            // RequestingForRecording is true only while the device request is pending, and it is
            // cleared even when the call throws, because the exception is swallowed.
            this.RequestingForRecording = true;

            try
            {
                var result = await (this.UdpSender as ViscaSender).StartRecording();

                // Recording state changes only when the device confirms.
                if (result)
                {
                    this.IsRecordingVideo = true;
                    this.IsRecordMode = true; //2020-03-11 开启录像，模式需要同步开启
                }
            }
            catch (Exception)
            {
            }

            this.RequestingForRecording = false;
        }





        protected override async Task StoptRecordVideoToSD()
        {
            LogHelper.MainLog.Debug("停止录像");

            this.RequestingForRecording = true;

            try
            {
                // No stop command is sent unless recording is known to be running; a failed reply
                // leaves both flags set.
                if (this.IsRecordingVideo)
                {
                    var result = await (this.UdpSender as ViscaSender).StopRecording();
                    if (result)
                    {
                        this.IsRecordingVideo = false;
                        this.IsRecordMode = false; //2020-03-11 关闭录像，模式需要同步关闭
                    }
                }
            }
            catch (Exception)
            {
            }

            this.RequestingForRecording = false;
        }







        protected override async Task TakePhotoToSD()
        {
            LogHelper.MainLog.Debug("去拍照");

            var player = _procHostPlayer;

            // Without a player, nothing is sent to the device.
            if (player is not null)
            {
                this.RequestingForTakingPhoto = true;

                try
                {
                    // A local screenshot is taken only for the GalreNixHost player, before the
                    // device photo request.
                    if (player.PlayerHost is GalreNixHost host)
                    {
                        host.ScreenShot();
                    }

                    var result = await (this.UdpSender as ViscaSender).TakePhoto();

                    // On success the voice prompt is played on the UI thread and IsRecordMode is
                    // cleared.
                    if (result)
                    {
                        RunOnUIThread(() => { VoiceHelper.Speaker.SpeakAudioFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExternalResources", "Voices", "speak_takephoto.mp3"), VoicePriority.Highest); });
                        this.IsRecordMode = false;
                    }
                }
                catch (Exception)
                {
                }

                this.RequestingForTakingPhoto = false;
            }
        }





        protected override async Task StartZoomInAsync()
		{
			// Stopping the timer and clearing every release flag first keeps a pending resend from
			// stopping the motion that is about to start.
			_timer.Stop();
			_isReleasedFocusFarJustNow = false;
			_isReleasedFocusNearJustNow = false;
			_isReleasedZoomInJustNow = false;
			_isReleasedZoomOutJustNow = false; 

            await (UdpSender as ViscaSender).StartZoomIn();
		}

		/// <summary>
		/// The first stop is sent at once. The flag and a fresh count of 10 then let the timer
		/// repeat it every 50 ms.
		/// </summary>
		protected override async Task StopZoomInAsync()
		{
			await (UdpSender as ViscaSender).StopZoomIn();
			_isReleasedZoomInJustNow = true;
			RetryTimes = 10;
			_timer.Start();
		}

		protected override async Task StartZoomOutAsync()
		{
			_timer.Stop();
			_isReleasedFocusFarJustNow = false;
			_isReleasedFocusNearJustNow = false;
			_isReleasedZoomInJustNow = false;
			_isReleasedZoomOutJustNow = false;

            await (UdpSender as ViscaSender).StartZoomOut();
		}

		/// <summary>
		/// Same release pattern as StopZoomInAsync, for zoom out.
		/// </summary>
		protected override async Task StopZoomOutAsync()
		{
			await (UdpSender as ViscaSender).StopZoomOut();
			_isReleasedZoomOutJustNow = true;
			RetryTimes = 10;
			_timer.Start();
		}

		protected override async Task StartFocusNearAsync()
		{
			_timer.Stop();
			_isReleasedFocusFarJustNow = false;
			_isReleasedFocusNearJustNow = false;
			_isReleasedZoomInJustNow = false;
			_isReleasedZoomOutJustNow = false;
            await (UdpSender as ViscaSender).StartFocusNear();
		}

		protected override async Task StopFocusNearAsync()
		{
			// Same release pattern, for focus near.
			await (UdpSender as ViscaSender).StopFocusNear();
			_isReleasedFocusNearJustNow = true;
			RetryTimes = 10;
			_timer.Start();
		}

		protected override async Task StartFocusFarAsync()
		{
			_timer.Stop();
			_isReleasedFocusFarJustNow = false;
			_isReleasedFocusNearJustNow = false;
			_isReleasedZoomInJustNow = false;
			_isReleasedZoomOutJustNow = false;
            await (UdpSender as ViscaSender).StartFocusFar();
		}

		protected override async Task StopFocusFarAsync()
		{
			// Same release pattern, for focus far.
			await (UdpSender as ViscaSender).StopFocusFar();
			_isReleasedFocusFarJustNow = true;
			RetryTimes = 10;
			_timer.Start();
		}

		protected override Task ZoomToAsync()
		{
			// Absolute zoom isn't offered for this camera, so callers get NotSupportedException.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Raised on a thread-pool thread as an async void handler. Each tick resends stop for
		/// every flag still set and then counts down. Starting from 10, the count reaches 0 on the
		/// tenth tick, about 500 ms after release, and the timer stops itself. The flags stay set
		/// after that and are cleared only by the next Start* call.
		/// </summary>
		private async void Timer_Tick(object sender, EventArgs e)
		{
			if (_isReleasedZoomInJustNow)
			{
				await (UdpSender as ViscaSender).StopZoomIn();
			}

			if (_isReleasedZoomOutJustNow)
			{
				await (UdpSender as ViscaSender).StopZoomOut();
			}

			if (_isReleasedFocusNearJustNow)
			{
				await (UdpSender as ViscaSender).StopFocusNear();
			}

			if (_isReleasedFocusFarJustNow)
			{
				await (UdpSender as ViscaSender).StopFocusFar();
			}

			RetryTimes--;

			if (RetryTimes <= 0)
			{
				(sender as System.Timers.Timer)?.Stop();
			}
		}

        protected override void PlayerHost_NeededProcessFilename(object sender, ProcNeededProcessFilenameEventArgs e)
        {
            try
            {
                // An unparsable URL throws and is swallowed, leaving Filename as it was; schemes
                // other than rtsp, http and https are ignored as well.
                var uri = new Uri(e.URL);

                switch (uri.Scheme.ToLower())
                {
                    case "rtsp":
                        e.Filename = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffplay.exe");
                        break;
                    case "http":
                    case "https":
                        e.Filename = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eh_SYLANEXWrapper.exe");
                        break;
                }
            }
            catch (Exception)
            {

            }

            // Set for every request, whatever the URL.
            e.IsTryToAddAppToFirewallIsNeeded = true;
        }

        protected override void PlayerHost_Exited(object sender, EventArgs e)
        {
            // The player is restarted only while the view is open and the selected copter is
            // connected. IsBuffering shows the wait, and _delayReloadTimer triggers the reload
            // after 5000 ms.
            if (this.IsOpened)
            {
                var copter = this.SelectedCopterModel;
                if (copter != null)
                {
                    //retry if connected.
                    var c = copter.Copter;
                    if (c != null)
                    {
                        if (c.IsConnected)
                        {
                            this.IsBuffering = true;

                            this._delayReloadTimer.Interval = 5000;
                            this._delayReloadTimer.Start();
                        }
                    }
                }
            }
        }
    }
}
