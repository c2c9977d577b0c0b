/*
 * Controls a zoom camera over an EHCopter link and shows its video stream. TryInit picks the
 * stream address: from the data-forwarding server's URL format when connected through a server, or
 * from a device IP lookup otherwise. It subscribes to camera replies and hands the address to an
 * ffplay-based player host. Focus, zoom, record and photo commands each build an eight-byte frame
 * with ConstructBytes and send it through GetCANDataAsync as a SendToCamera message. _strUrl is
 * shared state: TryInit writes it and RefreshImageAsync reuses it, so TryInit must succeed first,
 * and Dispose undoes TryInit's event subscription.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;

using PrireRa.Copters;
using PrireRa.ImageControl;
using PrireRa.IndustryToolDesktop.Models;
using System.IO;
using System.Threading;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class T2D_10XZoomCameraControlViewModel : ZoomCameraControlViewModelBase
    {
        /// <summary>
        /// Stream address given to the player; RefreshImageAsync reapplies whatever this holds, so
        /// before TryInit sets it, a refresh assigns null.
        /// </summary>
        protected string _strUrl;
        /// <summary>
        /// Set at the start of TryInit and used there to choose between the server-based and the
        /// direct-IP stream address.
        /// </summary>
        bool _isConnectedServer;
        public T2D_10XZoomCameraControlViewModel(System.Threading.SynchronizationContext uiContext, PrireRa.Copters.EHCopter.LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
            // Passed to TryGetDevicePreIP in the direct branch of TryInit.
            _ipLastNum = 17;
        }

        /// <summary>
        /// Returns false if base initialisation fails, if the server address has a non-IP host or a
        /// non-numeric port, or if the device IP lookup fails; otherwise true, even when ImageView
        /// is not a ProcessPlayHostPlayer and no source gets set.
        /// </summary>
        public override async Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            // Runs before base.TryInit and outputs serverNode, which the server branch below
            // reads.
            _isConnectedServer = this.IsConnectedExtranetServer(copterModel, out ServiceNode serverNode);
            bool b = await base.TryInit(copterModel, token);
            if (!b)
            {
                return false;
            }
            _strUrl = "rtsp://{0}:8555/tunnel={1}&device={2}";
            var ehCopter = this.SelectedCopterModel.Copter as PrireRa.Copters.EHCopter;
            if (null != ehCopter)
            {
                // Paired with the unsubscription in Dispose, so each successful TryInit needs a
                // matching Dispose.
                ehCopter.CameraTransReplied += EhCopter_CameraTransReplied;
            }
            var uiele = this.ImageView;

            ProcessPlayHostPlayer player = uiele as ProcessPlayHostPlayer;
            if (null != player)
            {
                string ipAddress = null;
                var copter = copterModel.Copter;
                string requestCopterID = copterModel.RequestCopterID;
                if (_isConnectedServer)
                {
                    //如果是连接服务器，解析出连接的Ip:Port
                    var datas = serverNode.DataForwardingServerURL?.Split(':');
                    // Validation runs only for a two-part host:port string; a null URL or one
                    // splitting into another count of parts skips it and still builds the address
                    // from the format below.
                    if (datas != null && datas.Length == 2)
                    {
                        int port;
                        // Both checks must pass: the host must satisfy IpCheckHelper.IsIpString
                        // and the port must parse as an int, else TryInit stops with false before
                        // touching the player.
                        if (IpCheckHelper.IsIpString(datas[0]) && int.TryParse(datas[1], out port))
                        {
                            ipAddress = datas[0];
                        }
                        else
                        {
                            return false;
                        }
                    }
                    //检查数据转发服务器上转发的格式
                    string srtServerRtspFormat = GetServiceImageURLFormat(serverNode);
                    // The server-supplied format receives RequestCopterID as its {0} argument.
                    _strUrl = string.Format(srtServerRtspFormat, requestCopterID);
                }
                else
                {
                    // On lookup failure TryInit returns false and the player source is left as it
                    // was.
                    if (!TryGetDevicePreIP(copterModel, _ipLastNum, out ipAddress))
                    {
                        //通过Ehang游客接口获取摄像头IP出错
                        return false;
                    }
                    this._strUrl = "rtsp://" + ipAddress + ":8555/tunnel=AISEE&device=ICAM_7228ABA8_5_OS";
                }

                // The source is set through RunOnUIThread because the player is a UI element.
                RunOnUIThread(() =>
                {
                    player.Source = _strUrl;
                });
            }

            return true;
        }

        /// <summary>
        /// Detaches the reply handler from the currently selected copter before the base class
        /// disposes.
        /// </summary>
        public override void Dispose()
        {
            var ehCopter = this.SelectedCopterModel.Copter as PrireRa.Copters.EHCopter;
            if (null != ehCopter)
            {
                ehCopter.CameraTransReplied -= EhCopter_CameraTransReplied;
            }
            base.Dispose();
        }

        /// <summary>
        /// Clears the source, waits 200 ms, reassigns the stored address, then waits 800 ms, so
        /// awaiting this takes about one second per refresh.
        /// </summary>
        public override async Task RefreshImageAsync()
        {
            var uiele = this.ImageView;
            var player = uiele as ProcessPlayHostPlayer;
            if (null != player)
            {
                player.Source = null;
                await Task.Delay(200);
                player.Source = _strUrl;
                await Task.Delay(800);
            }
        }

        /// <summary>
        /// Supplies the ffplay-based host that PlayerHost_NeededProcessFilename below resolves an
        /// executable for.
        /// </summary>
        protected override ProcessPlayHostBase OnCreatePlayHost()
        {
            return new FFPlayPlayerHost();
        }

        /// <summary>
        /// The URL is lowercased only for this local parse, so scheme matching ignores case. A URL
        /// that is not absolute makes the Uri constructor throw.
        /// </summary>
        protected override void PlayerHost_NeededProcessFilename(object sender, PrireRa.ImageControl.ProcNeededProcessFilenameEventArgs e)
        {
            System.Uri uri = new System.Uri(e.URL.ToLower());
            string scheme = uri.Scheme;
            switch (scheme)
            {
                case "rtsp":
                case "streaming":
                case "udp":
                    // rtsp, streaming and udp all map to ffplay.exe in the application base
                    // directory; other schemes leave Filename untouched.
                    e.Filename = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffplay.exe");
                    break;
            }
            // Set for every scheme, not only the three matched above.
            e.IsTryToAddAppToFirewallIsNeeded = true;
        }

        /// <summary>
        /// Sends Focus with parameter 2; ConstructBytes(Focus, 2) yields 0x0F, 0x13, 0x02 and five
        /// zeros, and the length passed is 8.
        /// </summary>
        protected override async Task StartFocusFarAsync()
        {
            var ehCopter = this.SelectedCopterModel.Copter as PrireRa.Copters.EHCopter;
            if (null != ehCopter)
            {
                byte[] data = this.ConstructBytes(CMDType.Focus, 2);
                await ehCopter.GetCANDataAsync((byte)PrireRa.Copters.EHCopter.WifiMesgType.SendToCamera, data, data.Length);
            }
        }
        /// <summary>
        /// Same as StartFocusFarAsync but with parameter 1.
        /// </summary>
        protected override async Task StartFocusNearAsync()
        {
            var ehCopter = this.SelectedCopterModel.Copter as PrireRa.Copters.EHCopter;
            if (null != ehCopter)
            {
                byte[] data = this.ConstructBytes(CMDType.Focus, 1);
                await ehCopter.GetCANDataAsync((byte)PrireRa.Copters.EHCopter.WifiMesgType.SendToCamera, data, data.Length);
            }
        }

        /// <summary>
        /// Both focus stop methods send parameter 3, so either one halts focusing in any direction.
        /// </summary>
        protected override async Task StopFocusFarAsync()
        {
            var ehCopter = this.SelectedCopterModel.Copter as PrireRa.Copters.EHCopter;
            if (null != ehCopter)
            {
                byte[] data = this.ConstructBytes(CMDType.Focus, 3);
                await ehCopter.GetCANDataAsync((byte)PrireRa.Copters.EHCopter.WifiMesgType.SendToCamera, data, data.Length);
            }
        }
        protected override async Task StopFocusNearAsync()
        {
            var ehCopter = this.SelectedCopterModel.Copter as PrireRa.Copters.EHCopter;
            if (null != ehCopter)
            {
                byte[] data = this.ConstructBytes(CMDType.Focus, 3);
                await ehCopter.GetCANDataAsync((byte)PrireRa.Copters.EHCopter.WifiMesgType.SendToCamera, data, data.Length);
            }
        }

        /// <summary>
        /// No command is sent for this operation; the task completes at once.
        /// </summary>
        protected override async Task ZoomToAsync()
        {
            await Task.FromResult(0);
        }

        /// <summary>
        /// RequestingForRecording stays true while the Record command with parameter 1 is sent; an
        /// exception from the send would skip the reset to false.
        /// </summary>
        protected override async Task StartRecordVideoToSD()
        {
            LogHelper.MainLog.Debug("Start Record");
            this.RequestingForRecording = true;
            var ehCopter = this.SelectedCopterModel.Copter as PrireRa.Copters.EHCopter;
            if (null != ehCopter)
            {
                byte[] data = this.ConstructBytes(CMDType.Record, 1);
                await ehCopter.GetCANDataAsync((byte)PrireRa.Copters.EHCopter.WifiMesgType.SendToCamera, data, data.Length);
            }

            this.RequestingForRecording = false;
        }

        /// <summary>
        /// Same flow as starting, with Record parameter 2.
        /// </summary>
        protected override async Task StoptRecordVideoToSD()
        {
            LogHelper.MainLog.Debug("Stop Record");
            this.RequestingForRecording = true;
            var ehCopter = this.SelectedCopterModel.Copter as PrireRa.Copters.EHCopter;
            if (null != ehCopter)
            {
                byte[] data = this.ConstructBytes(CMDType.Record, 2);
                await ehCopter.GetCANDataAsync((byte)PrireRa.Copters.EHCopter.WifiMesgType.SendToCamera, data, data.Length);
            }

            this.RequestingForRecording = false;
        }

        /// <summary>
        /// Zoom parameter 5 here and 6 in StartZoomOutAsync; the stop methods below send nothing.
        /// </summary>
        protected override async Task StartZoomInAsync()
        {
            var ehCopter = this.SelectedCopterModel.Copter as PrireRa.Copters.EHCopter;
            if (null != ehCopter)
            {
                byte[] data = this.ConstructBytes(CMDType.Zoom, 5);
                await ehCopter.GetCANDataAsync((byte)PrireRa.Copters.EHCopter.WifiMesgType.SendToCamera, data, data.Length);
            }
        }

        protected override async Task StartZoomOutAsync()
        {
            var ehCopter = this.SelectedCopterModel.Copter as PrireRa.Copters.EHCopter;
            if (null != ehCopter)
            {
                byte[] data = this.ConstructBytes(CMDType.Zoom, 6);
                await ehCopter.GetCANDataAsync((byte)PrireRa.Copters.EHCopter.WifiMesgType.SendToCamera, data, data.Length);
            }
        }

        /// <summary>
        /// Completes at once without sending a frame.
        /// </summary>
        protected override async Task StopZoomInAsync()
        {
            await Task.FromResult(0);
        }

        protected override async Task StopZoomOutAsync()
        {
            await Task.FromResult(0);
        }

        /// <summary>
        /// RequestingForTakingPhoto covers only the time spent sending TakePhoto with parameter 1.
        /// </summary>
        protected override async Task TakePhotoToSD()
        {
            LogHelper.MainLog.Debug("Start Take Photo");
            this.RequestingForTakingPhoto = true;
            var ehCopter = this.SelectedCopterModel.Copter as PrireRa.Copters.EHCopter;
            if (null != ehCopter)
            {
                byte[] data = this.ConstructBytes(CMDType.TakePhoto, 1);
                await ehCopter.GetCANDataAsync((byte)PrireRa.Copters.EHCopter.WifiMesgType.SendToCamera, data, data.Length);
            }

            this.RequestingForTakingPhoto = false;
        }

        /// <summary>
        /// 处理摄像头对发送指令的回复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void EhCopter_CameraTransReplied(object sender, PrireRa.Copters.CameraTransReplyEventArgs e)
        {
            // Only 32-byte replies starting with 0xEB 0x90 are decoded; any other reply is
            // ignored.
            if (e.DataLength == 32)
            {
                if (e.Data[0] == 0xEB && e.Data[1] == 0x90)
                {
                    //处理摄像机返回云台角度的回复
                    var azimuth = e.Data[18];
                    // Pitch and roll are two-byte signed values at offsets 19 and 23, read in
                    // machine byte order and scaled by 0.01, so a raw 1234 becomes 12.34; azimuth
                    // is one unscaled byte.
                    var pitch = BitConverter.ToInt16(e.Data, 19) * 0.01;
                    var roll = BitConverter.ToInt16(e.Data, 23) * 0.01;
                    var zoomLevel = e.Data[28];


                }
            }
        }

        /// <summary>
        /// Every frame is eight bytes: a 0x0F lead byte, the command code, then six parameters that
        /// default to zero.
        /// </summary>
        byte[] ConstructBytes(CMDType cmd, byte data1 = 0, byte data2 = 0, byte data3 = 0, byte data4 = 0, byte data5 = 0, byte data6 = 0)
        {
            return new byte[] {
                0x0f,
                (byte)cmd,
                data1,
                data2,
                data3,
                data4,
                data5,
                data6,
            };
        }

        /// <summary>
        /// The byte base lets each code fit in one frame byte; of these codes, only TakePhoto,
        /// Record, Zoom and Focus are sent in this class.
        /// </summary>
        enum CMDType : byte
        {
            /// <summary>
            /// 对准焦点图标
            /// </summary>
            FocusOnPoint = 1,
            /// <summary>
            /// 跟随机头
            /// </summary>
            FallowHead = 2,
            /// <summary>
            /// 一键回中
            /// </summary>
            OneKeyToCenter = 3,
            /// <summary>
            /// 云台控制：向角度转动
            /// </summary>
            PTZControl = 4,
            /// <summary>
            /// 云台控制：一键朝下
            /// </summary>
            OneKeyDownView = 7,
            /// <summary>
            /// 云台控制：按给定的角度转动，负值向下相反，正值向上相反;
            /// </summary>
            TargetAngle = 8,
            /// <summary>
            /// 拍照
            /// </summary>
            TakePhoto = 0x10,
            /// <summary>
            /// 录像控制：1 开始录像,  2 停止录像,  3 切换录像
            /// </summary>
            Record = 0x11,
            /// <summary>
            /// 镜头缩放：5 进, 6 出, 7 开始自动调焦, 8 停止自动调焦
            /// </summary>
            Zoom = 0x12,
            /// <summary>
            /// 镜头对焦：1 近, 2 远, 3 停 4 大范围扫描，5 中范围扫描 ,6 小范围扫牲 
            /// </summary>
            Focus = 0x13,
            /// <summary>
            /// 迅速校正
            /// </summary>
            RapidCal = 0xF0,
        }
    }

}
