/*
 * Drives an infrared camera that renders into a WinForms window supplied by WorkerBase. The
 * constructor creates the camera and subscribes to its frames, OnInitingDevice stores the URL, and
 * the form's Load handler opens the camera on the form handle, closing the form if that fails.
 * Mouse clicks are mapped from window pixels to 640x480 video pixels, and the temperature at that
 * point is queried on a worker task. Window messages control playback, the color board,
 * temperature statistics, SD recording and photos. Results are written to standard output as
 * space-separated lines that begin with a Reply or Report keyword.
 */
using PrireRa.ImageControl;
using static PrireRa.ImageControl.ProtocolContact;
using static InfraredCameraPlayer.HVTNetInterface;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace InfraredCameraPlayer
{
    class Work : WorkerBase
    {
        private readonly CameraBase _camera;

        /// <summary>
        /// Set on the first frame, so the color ID and recording status are reported only once.
        /// </summary>
        private bool _isGotColorId = false;

        /// <summary>
        /// Kept until WinForm_Load and PlayVideo, which open the camera once the form handle
        /// exists.
        /// </summary>
        private string _url;

        /// <summary>
        /// Source video size; clicks are scaled into this 640x480 grid, so the aspect ratio is 4:3.
        /// </summary>
        private const float CAMERA_VIDEO_WIDTH = 640;

        private const float CAMERA_VIDEO_HEIGH = 480;

        #region outer/inner cmd execute handler 
        /// <summary>
        /// when inited the camera and winform,will call this.
        /// </summary>
        /// <param name="url"> ifc://127.0.0.1 </param>
        /// <param name="bCreateWinForm"> default=True </param>
        protected override bool OnInitingDevice(string url, ref bool bCreateWinForm)
        {
            _url = url;
            return true;
        }

        /// <summary>
        /// Maps a click in the form to a video pixel, assuming the video keeps 4:3 and is centred
        /// with bars on the sides or top and bottom. For example, a 1280x720 form gives 960x720
        /// video with offsetX 160, so a click at (800,360) maps to (426,240). Returns false for
        /// clicks in the bars.
        /// </summary>
        private bool ConverterClickPositionToVideoPosition(int clickX, int clickY, int containerWidth, int containerHeight, out Point videoOffset)
        {
            //convert user click position to pixel position
            var desiredScale = CAMERA_VIDEO_WIDTH / CAMERA_VIDEO_HEIGH;
            // Multiplying by 1f forces float division so that the ratio is not truncated.
            var currentScale = containerWidth / (containerHeight * 1f);
            int offsetX = 0, offsetY = 0;
            int actVideoWidth, actVideoHeight;
            bool ret;
            if (currentScale >= desiredScale)
            {
                actVideoHeight = containerHeight;
                actVideoWidth = (int)(actVideoHeight * desiredScale);
                offsetX = (containerWidth - actVideoWidth) / 2;
                // The video fills the full height here, so only the horizontal bars are tested.
                ret = !(clickX < offsetX || (clickX > containerWidth - offsetX));
            }
            else
            {
                actVideoWidth = containerWidth;
                actVideoHeight = (int)(actVideoWidth / desiredScale);
                offsetY = (containerHeight - actVideoHeight) / 2;
                ret = !(clickY < offsetY || (clickY > containerHeight - offsetY));
            }

            // The out parameter must be assigned on every path, including rejected clicks.
            videoOffset = default;
            if (ret)
            {
                videoOffset.X = (int)((clickX - offsetX) * CAMERA_VIDEO_WIDTH / actVideoWidth);
                videoOffset.Y = (int)((clickY - offsetY) * CAMERA_VIDEO_HEIGH / actVideoHeight);
                return true;
            }
            return false;
        }

        #endregion

        #region win form event
        protected override void WinForm_Load(object sender, EventArgs e)
        {
            // Renders into the form's native handle; the result is echoed to the console.
            var ret = _camera.Open(_url, context.WinForm.Handle);

            Console.WriteLine(string.Format("ReplayOpenCamera {0}", ret));
            if (sender is Form form)
            {
                // A standalone window is pinned to the top-left corner.
                if (Program.IsRunAlone)
                {
                    form.Location = new Point(0, 0);
                    form.StartPosition = FormStartPosition.Manual;
                }

                //如果打开视频失败，退出
                if (!ret) { form.Close(); return; }

                // The click handler is attached only after a successful open, because the form
                // closes otherwise.
                form.MouseDown += WinForm_MouseDown;
            }
        }

        private void WinForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is Form form && ConverterClickPositionToVideoPosition(e.X, e.Y, form.Width, form.Height, out var videoOffset))
            {
                // The query runs off the UI thread; a failed reading prints "-" in place of the
                // temperature.
                Task.Run(() =>
                {
                    if (_camera.GetPointTemperature(videoOffset.X, videoOffset.Y, out var temp))
                    {
                        Console.WriteLine("{0} {1} {2} {3}", "ReplyPointTemp", videoOffset.X, videoOffset.Y, temp);
                    }
                    else
                    {
                        Console.WriteLine("{0} {1} {2} -", "ReplyPointTemp", videoOffset.X, videoOffset.Y);
                    }
                });
                return;
            }
            // Reported for clicks that fall in the bars outside the video.
            Console.WriteLine("ReplyGetPositionOverflow!");
        }

        protected override void WinForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            base.WinForm_FormClosing(sender, e);
        }
        #endregion

        #region inter/outer msg handler
        protected override void WinForm_ReceivedWndMsg(object sender, WnProcEventArgs e)
        {
            // Values up to _maxEnumValueOfWIN32_WndMessage are read as WIN32_WndMessage; anything
            // larger is cast to the extended enum.
            if (e.Message.Msg <= _maxEnumValueOfWIN32_WndMessage)//值在范围内
            {
                switch (e.Message.Msg)
                {
                    case (int)WIN32_WndMessage.PlayVideo:
                        _camera.Open(_url, context.WinForm.Handle);
                        break;
                    case (int)WIN32_WndMessage.StopVideo:
                        _camera.Close();
                        break;
                }
            }
            else //值不在范围内
            {
                var wmsg = (WIN32_WndMessage_Ex)e.Message.Msg;
                switch (wmsg)
                {
                    case WIN32_WndMessage_Ex.SetColorBoardID:
                        // The reply is printed before validation, so IDs outside 0..11 still get
                        // it while the board is left unchanged.
                        Console.WriteLine("ReplySetColorBardID");
                        var colorId = e.Message.WParam.ToInt32();
                        if (colorId >= 0 && colorId <= 11) _camera.ColorBoardID = colorId;
                        e.IsHandled = true;
                        break;
                    case WIN32_WndMessage_Ex.GetTempState:
                        Task.Run(() =>
                        {
                            // Raw temperatures are divided by 10 before printing, so 365 prints as
                            // 36.5; a failure prints dashes.
                            HVT_TEMP_STAT_S stat = default;
                            if (_camera.GetTempState(ref stat))
                            {
                                Console.WriteLine("{0} {1} {2} {3} {4} {5} {6} {7}", "ReplyTempState", stat.max_temp / 10f,
                                    stat.min_temp / 10f, stat.avg_temp / 10f, stat.max_x, stat.max_y, stat.min_x,
                                    stat.min_y);
                            }
                            else
                            {
                                Console.WriteLine("ReplyTempState - - - - -");
                            }
                        });
                        e.IsHandled = true;
                        break;
                    case WIN32_WndMessage_Ex.StartRecording:
                        Task.Run(() =>
                        {
                            // Recording and photo replies print 1 for success and 0 for failure.
                            var ret = _camera.StartRecordVideoToSD();
                            Console.WriteLine("ReplyStartRecording " + (ret ? "1" : "0"));
                        });
                        e.IsHandled = true;
                        break;
                    case WIN32_WndMessage_Ex.StopRecording:
                        Task.Run(() =>
                        {
                            var ret = _camera.StoptRecordVideoToSD();
                            Console.WriteLine("ReplyStopRecording " + (ret ? "1" : "0"));
                        });
                        e.IsHandled = true;
                        break;
                    case WIN32_WndMessage_Ex.TakePic:
                        Task.Run(() =>
                        {
                            var ret = _camera.TakePhotoToSD();
                            Console.WriteLine("ReplyTakePic " + (ret ? "1" : "0"));
                        });
                        e.IsHandled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// when got frame
        /// </summary>
        void Camera_GotFrame(object sender, GotFrameEventArgs e)
        {
            // Every frame passes its buffer size to RaiseGotStream.
            RaiseGotStream(e.BufferSize);
            if (!_isGotColorId)
            {
                _isGotColorId = true;
                Console.WriteLine("{0} {1} {2}",
                    "ReportColorIDAndRecordingStatus",
                    _camera.ColorBoardID,
                    _camera.IsRecordingVideo ? 1 : 0);
            }
        }
        #endregion

        /// <summary>
        /// Passes "ifc" to WorkerBase, the same scheme as the default camera URL.
        /// </summary>
        public Work() : base("ifc")
        {
            _camera = new CppAPICamera();
            // Subscribing here means frames reach Camera_GotFrame as soon as Open succeeds.
            _camera.GotFrame += Camera_GotFrame;
        }
    }
}
