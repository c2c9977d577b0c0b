/*
 * Drives a camera over an EHCopter's data link by turning each UI action into one packet built by
 * SonyViscaBufferHelper and sent with GetCANDataAsync. Each command method raises
 * RequestingForRecording, awaits a single send, then lowers it again. The zoom position moves both
 * ways. Setting ZoomCurrent sends a ZoomTo packet, while camera replies from CameraTransReplied
 * are decoded straight into the backing field so they don't trigger another send. TryInit must
 * succeed on an EHCopter first; otherwise SendPacket returns null and nothing goes out.
 */
using PrireRa.Copters;
using PrireRa.Http.Common;
using PrireRa.ImageControl;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using static PrireRa.IndustryToolDesktop.Helpers.SonyViscaBufferHelper;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class SonyViscaCameraControlViewModel : ZoomCameraControlViewModelBase
    {
        private CancellationTokenSource _ctsGettingState;
        private State? _State;
        private WorkingState? _WorkingState;
        /// <summary>
        /// Holds the token for the repeating zoom-to-target loop. StartZoomingToTarget replaces it,
        /// and StopZoomingToTarget cancels whichever source is current.
        /// </summary>
        private CancellationTokenSource _ctsForZoomingToTarget;
        public State? State { get => _State; set => Set(ref _State, value); }
        public WorkingState? WorkingState { get => _WorkingState; set => Set(ref _WorkingState, value); }
        private ICommand _GetCurrentZoomCommand;
        private ICommand _StartZoomingToTargetCommand;
        private ICommand _StopZoomingToTargetCommand;
        public override int ZoomCurrent
        {
            get => _ZoomCurrent;
            set
            {
                // Set returns true only when the value actually changes, so assigning the same
                // zoom sends nothing.
                if (Set(ref _ZoomCurrent, value))
                {
                    // Fire-and-forget, so the setter returns before the packet is sent. Quick
                    // successive changes start independent sends, and each one reads ZoomCurrent
                    // when it runs.
                    Task.Run(async () => await this.ZoomToAsync());
                }
            }
        }
        /// <summary>
        /// Each command is created on first access and then reused. The commands are parameterless
        /// RelayCommands bound to the private handlers below.
        /// </summary>
        public ICommand GetCurrentZoomCommand => _GetCurrentZoomCommand ?? (_GetCurrentZoomCommand = new RelayCommand(this.GetCurrentZoom));
        public ICommand StartZoomingToTargetCommand => _StartZoomingToTargetCommand ?? (_StartZoomingToTargetCommand = new RelayCommand(this.StartZoomingToTarget));
        public ICommand StopZoomingToTargetCommand => _StopZoomingToTargetCommand ?? (_StopZoomingToTargetCommand = new RelayCommand(this.StopZoomingToTarget));
        public SonyViscaCameraControlViewModel(SynchronizationContext uiContext, EHCopter.LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
        }

        public override void Dispose()
        {
            EHCopter ehCopter = this.SelectedCopterModel?.Copter as EHCopter;
            if (ehCopter != null)
            {
                // Detaches the reply handler before base.Dispose, so the copter no longer calls
                // into this disposed object.
                ehCopter.CameraTransReplied -= this.EhCopter_CameraTransReplied;
            }
            _ctsGettingState?.Dispose();
            base.Dispose();
        }
        /// <summary>
        /// Succeeds only when the base init succeeds and the copter is an EHCopter. Only then is
        /// the reply handler attached. In every other case it returns false and leaves no
        /// subscription behind.
        /// </summary>
        public override async Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            if (await base.TryInit(copterModel, token) == true)
            {
                EHCopter ehCopter = copterModel?.Copter as EHCopter;
                if (ehCopter != null)
                {
                    ehCopter.CameraTransReplied += this.EhCopter_CameraTransReplied;
                    this.IsGettingSDInfoDone = true;
                    return true;
                }
            }
            return false;
        }

        public override async Task RefreshImageAsync()
        {
        }

        protected override async Task StartRecordVideoToSD()
        {
            LogHelper.MainLog.Debug("StartRecordVideoToSD");

            // RequestingForRecording stays true for the whole await. The reply is discarded, and
            // the 0 argument is the value carried by commands that take no parameter.
            this.RequestingForRecording = true;
            await SendPacket(SonyViscaCommand.StartRecording, 0);
            
            this.RequestingForRecording = false;
        }
        protected override async Task StoptRecordVideoToSD()
        {

             LogHelper.MainLog.Debug("StoptRecordVideoToSD");

            this.RequestingForRecording = true;

            await SendPacket(SonyViscaCommand.StopRecording, 0);
            
            this.RequestingForRecording = false;
        }
        protected override async Task TakePhotoToSD()
        {
            LogHelper.MainLog.Debug("TakePhotoToSD");

            this.RequestingForRecording = true;
            await SendPacket(SonyViscaCommand.TakePhoto, 0);
            
            this.RequestingForRecording = false;
        }
        protected override async Task StartZoomInAsync()
        {
            LogHelper.MainLog.Debug("StartZoomInAsync");

            this.RequestingForRecording = true;
            await SendPacket(SonyViscaCommand.KeepZoomingIn, 0);
           
            this.RequestingForRecording = false;
        }
        protected override async Task StopZoomInAsync()
        {
            LogHelper.MainLog.Debug("StopZoomInAsync");

            this.RequestingForRecording = true;
            // Stopping a zoom-in and stopping a zoom-out both send the same StopZooming command.
            await SendPacket(SonyViscaCommand.StopZooming, 0);
            
            this.RequestingForRecording = false;
        }
        protected override async Task StartZoomOutAsync()
        {
            LogHelper.MainLog.Debug("StartZoomOutAsync");

            this.RequestingForRecording = true;
            await SendPacket(SonyViscaCommand.KeepZoomingOut, 0);
            
            this.RequestingForRecording = false;
        }
        protected override async Task StopZoomOutAsync()
        {
            LogHelper.MainLog.Debug("StopZoomOutAsync");

            this.RequestingForRecording = true;
            await SendPacket(SonyViscaCommand.StopZooming, 0);
           
            this.RequestingForRecording = false;
        }
        protected override async Task StartFocusNearAsync()
        {
            LogHelper.MainLog.Debug("StartFocusNearAsync");

            this.RequestingForRecording = true;
            await SendPacket(SonyViscaCommand.KeepFocusingNear, 0);
           
            this.RequestingForRecording = false;
        }
        protected override async Task StopFocusNearAsync()
        {
            LogHelper.MainLog.Debug("StopFocusNearAsync");

            this.RequestingForRecording = true;
            // Both focus directions stop with the same StopFocusing command.
            await SendPacket(SonyViscaCommand.StopFocusing, 0);
     
            this.RequestingForRecording = false;
        }
        protected override async Task StartFocusFarAsync()
        {
            LogHelper.MainLog.Debug("StartFocusFarAsync");

            this.RequestingForRecording = true;
            await SendPacket(SonyViscaCommand.KeepFocusingFar, 0);
           
            this.RequestingForRecording = false;
        }
        protected override async Task StopFocusFarAsync()
        {
            LogHelper.MainLog.Debug("StopFocusFarAsync");

            this.RequestingForRecording = true;
            await SendPacket(SonyViscaCommand.StopFocusing, 0);
           
            this.RequestingForRecording = false;
        }
        protected override async Task ZoomToAsync()
        {
            LogHelper.MainLog.Debug("ZoomToAsync");

            this.RequestingForRecording = true;
            // The cast keeps only the low byte of ZoomCurrent, so for example 300 is sent as 44.
            await SendPacket(SonyViscaCommand.ZoomTo, (byte)this.ZoomCurrent);
            
            this.RequestingForRecording = false;
        }



        private void StartGettingState(CancellationTokenSource cts)
        {
            var ehCopter = this.SelectedCopterModel?.Copter as EHCopter;
            if (ehCopter != null)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        byte[] packet;
                        ContructPtrlPacket(SonyViscaCommand.GetStatus, 0, out packet);
                        var pkt = new byte[8];
                        Array.Copy(packet, pkt, packet.Length);
                        while (!cts.IsCancellationRequested)
                        {
                            var reply = await ehCopter.GetCANDataAsync((byte)114, pkt, packet.Length, 1000);
                            State? state;
                            WorkingState? workingState;
                            byte? sdPersentUsed;
                            if (reply != null && SonyViscaBufferHelper.AnalyzeAsStatus(reply, out state, out workingState, out sdPersentUsed))
                            {
                                this.WorkingState = workingState;
                                this.State = state;
                                this.SDPercent = (byte)(100 - sdPersentUsed.GetValueOrDefault());
                            }
                            await Task.Delay(500, cts.Token);
                        }
                        packet = null;
                        pkt = null;
                    }
                    catch (TaskCanceledException) { }
                });
            }
        }
        /// <summary>
        /// Builds the packet and copies it into an 8-byte buffer that is zero-filled past the
        /// packet. The true packet length is passed alongside, so the padding is not counted. A
        /// packet longer than 8 bytes would make Array.Copy throw. Returns whatever reply
        /// GetCANDataAsync yields, or null when no EHCopter is selected.
        /// </summary>
        private async Task<byte[]> SendPacket(SonyViscaCommand comm, byte value)
        {
            EHCopter ehCopter = this.SelectedCopterModel?.Copter as EHCopter;
            if (ehCopter != null)
            {
                byte[] packet;
                ContructPtrlPacket(comm, value, out packet);
                var pkt = new byte[8];
                Array.Copy(packet, pkt, packet.Length);
                byte[] reply = await ehCopter.GetCANDataAsync((byte)82, pkt, packet.Length, 2000);
                return reply;

            }
            return null;
        }
        protected void AnylizeSonyViscaReplyPacket(byte[] data, int length)
        {
            // Accepts only a reply whose reported length is exactly 7 and whose first two bytes
            // match the fixed header values.
            if (data != null && data.Length >= 3 && data[0] == 144 && data[1] == 80 && length - 3 == 4)
            {
                // Takes the low nibble of bytes 2 to 5 and packs them into one 16-bit position.
                // For example, 0x01, 0x02, 0x03, 0x04 gives 0x1234 = 4660. Writing through Set on
                // the field with the property name updates the UI without going through the
                // setter, so no ZoomTo echo is sent.
                Set(ref _ZoomCurrent, (data[2] % 16 << 12) + (data[3] % 16 << 8) + (data[4] % 16 << 4) + data[5] % 16, nameof(ZoomCurrent));
            }
        }
        // 此相机不在这里播放图像(RefreshImageAsync 与 PlayerHost_NeededProcessFilename 均为空)
        protected override ProcessPlayHostBase OnCreatePlayHost() => null;
        protected override void PlayerHost_NeededProcessFilename(object sender, ProcNeededProcessFilenameEventArgs e)
        {
        }
        private void EhCopter_CameraTransReplied(object sender, CameraTransReplyEventArgs e)
        {
            // Empty replies are ignored. Only data with a positive length is decoded.
            if (e.DataLength > 0)
            {
                AnylizeSonyViscaReplyPacket(e.Data, e.DataLength);
            }
        }
        /// <summary>
        /// Async void because RelayCommand takes an Action. The reply from SendPacket is dropped
        /// here, and ZoomCurrent changes only when camera data is decoded in
        /// AnylizeSonyViscaReplyPacket.
        /// </summary>
        private async void GetCurrentZoom()
        {
            LogHelper.MainLog.Debug("GetCurrentZoomAsync");

            this.RequestingForRecording = true;
            await SendPacket(SonyViscaCommand.GetZoomPosition, 0);
           
            this.RequestingForRecording = false;
        }

        private void StartZoomingToTarget()
        {
            // Each start creates a new source. The loop below reads the field on every pass, so
            // after a restart every running loop picks up the newest token and a single Stop ends
            // them all at their next delay.
            _ctsForZoomingToTarget = new CancellationTokenSource();
            Task.Run(async () =>
            {
                try
                {
                    // Resends the current zoom target about every 200 ms plus the time each send
                    // takes. The only way out is the delay throwing TaskCanceledException once the
                    // token is cancelled, and that exception is caught.
                    while (true)
                    {
                        await this.ZoomToAsync();
                        await Task.Delay(200, this._ctsForZoomingToTarget.Token);
                    }

                }
                catch (TaskCanceledException) { }
            }, _ctsForZoomingToTarget.Token);
        }

        private void StopZoomingToTarget()
        {
            // The null check makes Stop before any Start a no-op.
            _ctsForZoomingToTarget?.Cancel();
        }
    }
}
