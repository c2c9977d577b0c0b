/*
 * Takes one photo with the copter camera as an AutoEvent step. GoToDo subscribes to the copter's
 * camera events, switches the camera to photo capture mode, and sends a shoot command. It then
 * waits for two replies, which the CameraStatusChanged handler signals through a pair of
 * ManualResetEventSlim fields: first an acknowledgement, then the shoot result. The waiting loop
 * runs through Task.Run because those waits block a thread. The handlers are removed again once
 * that loop completes.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Copters;

namespace PrireRa.IndustryToolDesktop.Actions
{
    public class TakePhotoEvent : AutoEvent
    {
        private ICopter Copter;
        private byte _seq;
        /// <summary>
        /// Written by the event handler and read by the worker after _signalForCameraTookPic is
        /// set.
        /// </summary>
        private bool takePhotoSuccess;
        /// <summary>
        /// Set by the handler when a camera packet reports CameraLength 0, which this code treats
        /// as acknowledgement of the shoot command.
        /// </summary>
        private readonly ManualResetEventSlim _signalForCameraGotCommand = new ManualResetEventSlim(false);
        /// <summary>
        /// Set by the handler for a PhotoShoot packet, after takePhotoSuccess has been written.
        /// </summary>
        private readonly ManualResetEventSlim _signalForCameraTookPic = new ManualResetEventSlim(false);

        public TakePhotoEvent(ICopter copter)
        {
            Copter = copter;
        }

        public override EventType TaskName()
        {
            return EventType.Photo;
        }
        private void Copter_CameraStatusChanged(object sender, EventArgs e)
        {
            var copter = sender as ICopter;
            if (copter.CameraLength == 0)
            {
                _signalForCameraGotCommand.Set();
            }
            if (copter.CameraCommand == CameraCommand.PhotoShoot)
            {
                takePhotoSuccess = copter.CameraResponse == CameraResponseType.HasReplied;
                _signalForCameraTookPic.Set();
            }
        }

        public override async Task<bool> GoToDo(CancellationTokenSource cancelToken)
        {
            var flag = false;
            try
            {
                Copter.CameraStatusChanged += Copter_CameraStatusChanged;
                Copter.CameraDownStreamReceived += Copter_CameraDownStreamReceived;
                await Task.Run(async () =>
                {
                    // Outer loop: up to three rounds of setting photo capture mode. A round is
                    // repeated when the camera does not report Ready one second after the mode
                    // command.
                    var retry_count = 3;
                    do
                    {
                        if (cancelToken.IsCancellationRequested)
                        {
                            LogHelper.MainLog.Debug("拍照退出");
                            flag = false;
                        }
                        LogHelper.MainLog.Debug("发送拍照指令");
                        await Copter.DoCameraAsync(GetSeq(), (PrireRa.Copters.CameraCommand)PrireRa.Copters.CameraCommand.SetPhotoCaptureMode, 1, 2);
                        await Task.Delay(1000);
                        if (Copter.CameraStatus == CameraStatusType.Ready)
                        {
                            LogHelper.MainLog.Debug("发送拍摄指令");
                            // Inner loop: up to five shoot commands, each waiting up to 10 s for
                            // an acknowledgement. If none of the five is acknowledged, flag stays
                            // false and the outer loop is left without another mode round.
                            var takepic_retry_count = 5;
                            do
                            {
                                // Both signals and the result are cleared before sending, so a
                                // reply to an earlier command cannot satisfy these waits.
                                _signalForCameraGotCommand.Reset();
                                _signalForCameraTookPic.Reset();
                                takePhotoSuccess = false;
                                await Copter.DoCameraAsync(GetSeq(), (PrireRa.Copters.CameraCommand)PrireRa.Copters.CameraCommand.PhotoShoot, 1, 2);
                                LogHelper.MainLog.Debug("等待拍摄指令回复");
                                // Wait with a token throws OperationCanceledException once
                                // cancellation is requested, and that exception leaves GoToDo
                                // through the rethrow.
                                if (_signalForCameraGotCommand.Wait(TimeSpan.FromSeconds(10), cancelToken.Token))
                                {
                                    LogHelper.MainLog.Debug("拍照指令达成");
                                    flag = true;
                                    break;
                                }
                                else if (cancelToken.IsCancellationRequested)
                                {
                                    LogHelper.MainLog.Debug("拍照退出");
                                    flag = false;
                                    break;
                                }
                                takepic_retry_count--;
                            } while (takepic_retry_count > 0);
                            if (flag)
                            {
                                // After the acknowledgement, success also needs the PhotoShoot
                                // reply within 10 s, with CameraResponse set to HasReplied.
                                if (_signalForCameraTookPic.Wait(TimeSpan.FromSeconds(10), cancelToken.Token) && takePhotoSuccess)
                                {
                                    LogHelper.MainLog.Debug("拍照达成");
                                    flag = true;
                                    break;
                                }
                                else if (cancelToken.IsCancellationRequested)
                                {
                                    LogHelper.MainLog.Debug("拍照退出");
                                    flag = false;
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        retry_count--;
                    } while (retry_count > 0);
                },cancelToken.Token);
                Copter.CameraStatusChanged -= Copter_CameraStatusChanged;
                Copter.CameraDownStreamReceived -= Copter_CameraDownStreamReceived;
                return flag;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns 1, 2, … 255 and then wraps to 0, because _seq + 1 is computed as an int and
        /// exceeds 255 only when _seq is 255. The first call returns 1.
        /// </summary>
        protected byte GetSeq()
        {
            if (_seq + 1 > 255)
            {
                _seq = 0;
            }
            else
            {
                _seq++;
            }
            return _seq;
        }

        private void Copter_CameraDownStreamReceived(object sender, EventArgs e)
        {
            ICopter copter = sender as ICopter;
            // Logs each downstream camera packet's length, command, response and status for
            // tracing; it does not affect the result.
            LogHelper.MainLog.Debug(string.Format("相机下行包类型变化: L:{0},O:{1},P:{2},S:{3}", copter.CameraLength, copter.CameraCommand, copter.CameraResponse, copter.CameraStatus));
        }
    }
}
