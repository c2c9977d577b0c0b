using System;
using System.Threading;
using System.Threading.Tasks;

using PrireRa.Copters;
using PrireRa.ImageControl;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Z30N/Z36N 变焦相机: 图像由 Z36NPlayer 播放(z36n://IP), 相机指令经飞机透传(同 T2D_10X)
    /// </summary>
    public class Z36NZoomCameraControlViewModel : ZoomCameraControlViewModelBase
    {
        protected string _strUrl;

        public Z36NZoomCameraControlViewModel(SynchronizationContext uiContext, EHCopter.LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
            _ipLastNum = 15;
        }

        public override async Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            if (!await base.TryInit(copterModel, token) || !TryGetDevicePreIP(copterModel, _ipLastNum, out string ipAddress))
            {
                return false;
            }
            _strUrl = "z36n://" + ipAddress;
            RunOnUIThread(() =>
            {
                if (_procHostPlayer != null)
                {
                    _procHostPlayer.Source = _strUrl;
                }
            });
            return true;
        }

        public override async Task RefreshImageAsync()
        {
            if (_procHostPlayer != null)
            {
                _procHostPlayer.Source = null;
                await Task.Delay(200);
                _procHostPlayer.Source = _strUrl;
                await Task.Delay(800);
            }
        }

        protected override ProcessPlayHostBase OnCreatePlayHost()
        {
            return new WorkerPlayerHost();
        }

        protected override void PlayerHost_NeededProcessFilename(object sender, ProcNeededProcessFilenameEventArgs e)
        {
            if (new Uri(e.URL).Scheme.ToLower() == "z36n")
            {
                e.Filename = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Z36NPlayer.exe");
            }
            e.IsTryToAddAppToFirewallIsNeeded = true;
        }

        private async Task SendToCameraAsync(CMDType cmd, byte data1)
        {
            if (SelectedCopterModel?.Copter is EHCopter ehCopter)
            {
                byte[] data = { 0x0f, (byte)cmd, data1, 0, 0, 0, 0, 0 };
                await ehCopter.GetCANDataAsync((byte)EHCopter.WifiMesgType.SendToCamera, data, data.Length);
            }
        }

        protected override async Task StartRecordVideoToSD()
        {
            LogHelper.MainLog.Debug("Start Record");
            RequestingForRecording = true;
            await SendToCameraAsync(CMDType.Record, 1);
            RequestingForRecording = false;
        }

        protected override async Task StoptRecordVideoToSD()
        {
            LogHelper.MainLog.Debug("Stop Record");
            RequestingForRecording = true;
            await SendToCameraAsync(CMDType.Record, 2);
            RequestingForRecording = false;
        }

        protected override async Task TakePhotoToSD()
        {
            LogHelper.MainLog.Debug("Start Take Photo");
            RequestingForTakingPhoto = true;
            await SendToCameraAsync(CMDType.TakePhoto, 1);
            RequestingForTakingPhoto = false;
        }

        // The camera zooms one step per command: a zoom has nothing to stop, and there is no zoom-to command.
        protected override Task StartZoomInAsync() => SendToCameraAsync(CMDType.Zoom, 5);
        protected override Task StopZoomInAsync() => Task.CompletedTask;
        protected override Task StartZoomOutAsync() => SendToCameraAsync(CMDType.Zoom, 6);
        protected override Task StopZoomOutAsync() => Task.CompletedTask;
        protected override Task StartFocusNearAsync() => SendToCameraAsync(CMDType.Focus, 1);
        protected override Task StopFocusNearAsync() => SendToCameraAsync(CMDType.Focus, 3);
        protected override Task StartFocusFarAsync() => SendToCameraAsync(CMDType.Focus, 2);
        protected override Task StopFocusFarAsync() => SendToCameraAsync(CMDType.Focus, 3);
        protected override Task ZoomToAsync() => Task.CompletedTask;

        enum CMDType : byte
        {
            TakePhoto = 0x10,
            /// <summary>1 开始录像, 2 停止录像</summary>
            Record = 0x11,
            /// <summary>5 进, 6 出</summary>
            Zoom = 0x12,
            /// <summary>1 近, 2 远, 3 停</summary>
            Focus = 0x13,
        }
    }
}
