/*
 * Drives an infrared camera through the native HVT network and tools libraries and paints its live
 * video into a window handle. Open logs in to the host of the given URL, syncs the camera clock
 * and reads its settings, then calls StartShowingVideo, which connects a stream on a background
 * task. ReceivingH264Stream waits for the first recognised frame to build a decoder and then feeds
 * it frames, while a 30 ms timer copies decoded RGB out of that decoder and draws it with GDI. The
 * device handle, the _videoStream handles and the cancellation source are the state these paths
 * share, and Close stops video before logging out. Recording, snapshot and temperature calls pass
 * straight through on the device handle.
 */
using System;
using System.Configuration;
using System.Runtime;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace InfraredCameraPlayer
{
    using static HVTNetInterface;

    public class CppAPICamera : CameraBase
    {
        public CppAPICamera()
        {
            // A 30 ms interval gives roughly 33 repaints a second. No SynchronizingObject is set,
            // so Elapsed runs on thread-pool threads, not the UI thread.
            _timerRefreshUI.Interval = 30;
            _timerRefreshUI.Elapsed += TimerRefreshUI_Tick;
        }

        /// <summary>
        /// Runs on the finalizer thread. It unhooks and stops the timer first, so no tick paints
        /// while Close tears the stream down.
        /// </summary>
        ~CppAPICamera()
        {
            _timerRefreshUI.Elapsed -= TimerRefreshUI_Tick;
            _timerRefreshUI.Stop();
            Close();
        }

        /// <summary>
        /// Under .NET Framework this attribute lets the catch below see AccessViolationException
        /// raised inside the native calls. An unparsable URL returns false before any native call.
        /// Only the URL's host is used, and the port is fixed at 80.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public override bool Open(string url, IntPtr hWnd)
        {
            Uri uri;
            try
            {
                uri = new Uri(url);
            }
            catch (Exception e)
            {
                return false;
            }

            _hWnd = hWnd;

            // The two init calls use opposite success codes: the tools library reports success as
            // nonzero, the network library as zero. The tools flag is static, so it runs once per
            // process. The network flag is per instance.
            if (_isInitedHTVToolInterface == false)
            {
                _isInitedHTVToolInterface = (HVTToolsInterface.HVT_ToolsInit() != 0);
            }

            if (_isInitHVT == false)
            {
                _isInitHVT = (HVTNetInterface.HVT_Init() == 0);
            }

            // Credentials come from the CameraUser and CameraPassword app settings. A zero handle
            // means the login failed, and Open then returns false.
            _devHandle = HVTNetInterface.HVT_Login(uri.Host, 80, ConfigurationManager.AppSettings["CameraUser"], ConfigurationManager.AppSettings["CameraPassword"]);

            if (_devHandle != 0)
            {
                // Pushes the local PC time to the camera. A failure is only logged and does not
                // stop Open.
                DateTime now = DateTime.Now;
                var dateTime = new HVT_DATE_TIME_S
                {
                    year = now.Year,
                    month = now.Month,
                    day = now.Day,
                    hour = now.Hour,
                    min = now.Minute,
                    sec = now.Second
                };
                if (HVTNetInterface.HVT_SetDateTime(_devHandle, ref dateTime) != 0)
                {
                    Console.WriteLine("ReplyInfrareCamera SetDatetimeFalse!");
                }
                try
                {
                    // Fills _conf, whose colorbar_id seeds ColorBoardID.
                    int err = HVTNetInterface.HVT_DetectorGetConf(_devHandle, ref _conf);

                    ColorBoardID = _conf.colorbar_id;
                    // Channel 0 is queried, and a status of 1 means the camera is already
                    // recording.
                    IsRecordingVideo = HVTNetInterface.HVT_GetRecStatus(_devHandle, 0) == 1;

                    int width = 0, height = 0;
                    var isSucceed = HVTNetInterface.HVT_GetCameraResolution(_devHandle, ref width, ref height,
                        500);

                    // If the query fails, CameraVideoWidth and CameraVideoHeight keep whatever
                    // values they had.
                    if (isSucceed)
                    {
                        CameraVideoWidth = width;
                        CameraVideoHeight = height;
                    }
                    else
                    {
                        Console.WriteLine("ReplyInfrareCamera GetResolutionFalse!");
                    }

                    // StartShowingVideo returns before the stream is connected, so a true result
                    // here does not mean frames are arriving yet.
                    StartShowingVideo(InputVideoMode);
                    return true;
                }
                catch (System.AccessViolationException ex)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Stops video first so the stream is disconnected while the login session still exists.
        /// Resetting _devHandle to 0 makes later calls skip the device.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public override void Close()
        {
            StopShowingVideo();

            if (_devHandle > 0)
            {
                HVTNetInterface.HVT_Logout(_devHandle);
                _devHandle = 0;
            }
        }

        /// <summary>
        /// RequestingForRecording stays true for the whole call. With no device handle it returns
        /// false without calling the camera. The IRDATA source records raw data (HVT_IT_RDAT);
        /// every other source records images.
        /// </summary>
        public override bool StartRecordVideoToSD()
        {
            RequestingForRecording = true;
            var retVal = false;

            if (_devHandle > 0)
            {
                HVT_INPUT_TYPE_EN type = (InputVideoMode == HVT_VIDEO_SOURCE_EN.HVT_VS_IRDATA) ? HVT_INPUT_TYPE_EN.HVT_IT_RDAT : HVT_INPUT_TYPE_EN.HVT_IT_IRIMAG;
                int ret = HVTNetInterface.HVT_Record(_devHandle, type, HVT_RECORD_TYPE_EN.HVT_RT_START);
                if (ret != 0)
                {
                    retVal = false;
                }
                else
                {
                    IsRecordingVideo = true;
                    retVal = true;
                }
            }

            RequestingForRecording = false;
            return retVal;
        }

        /// <summary>
        /// Mirrors StartRecordVideoToSD with HVT_RT_STOP. IsRecordingVideo is cleared only when the
        /// camera returns 0.
        /// </summary>
        public override bool StoptRecordVideoToSD()
        {
            RequestingForRecording = true;
            var retVal = false;
            if (_devHandle > 0)
            {
                HVT_INPUT_TYPE_EN type = (InputVideoMode == HVT_VIDEO_SOURCE_EN.HVT_VS_IRDATA) ? HVT_INPUT_TYPE_EN.HVT_IT_RDAT : HVT_INPUT_TYPE_EN.HVT_IT_IRIMAG;

                int ret = HVTNetInterface.HVT_Record(_devHandle, type, HVT_RECORD_TYPE_EN.HVT_RT_STOP);
                if (ret != 0)
                {
                    retVal = false;
                }
                else
                {
                    IsRecordingVideo = false;
                    retVal = true;
                }
            }

            RequestingForRecording = false;
            return retVal;
        }

        /// <summary>
        /// Snapshots are always taken as an IR image, whatever InputVideoMode is. A nonzero return
        /// from HVT_Snap becomes false.
        /// </summary>
        public override bool TakePhotoToSD()
        {
            RequestingForTakingPhoto = true;

            var retVal = false;
            if (_devHandle > 0)
            {
                HVT_INPUT_TYPE_EN type = HVT_INPUT_TYPE_EN.HVT_IT_IRIMAG;

                if (HVTNetInterface.HVT_Snap(_devHandle, type) != 0)
                {
                    retVal = false;
                }
                else
                {
                    retVal = true;
                }
            }
            RequestingForTakingPhoto = false;
            return retVal;
        }

        /// <summary>
        /// Returns the native result directly. temp is 0 until the camera fills it, and the
        /// sync-mode flag it reports is discarded.
        /// </summary>
        public override bool GetPointTemperature(int x, int y, out float temp)
        {
            int isTempSyncMode = 0;
            temp = 0;
            HVT_POINT_S position = new HVT_POINT_S() { x = x, y = y };
            return HVTNetInterface.HVT_GetPointTempFromCamera(_devHandle, ref position, ref temp, ref isTempSyncMode,
                500);
        }

        public override bool GetTempState(ref HVT_TEMP_STAT_S state)
        {
            return HVTNetInterface.HVT_GetTempStatFromCamera(_devHandle, ref state, 500);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void StartShowingVideo(HVT_VIDEO_SOURCE_EN videoSource)
        {
            // A new cancellation source is created on every call, and StopShowingVideo cancels
            // whichever one is current. IsRequesting is true while a connection is in progress.
            _ctsForGettingStream = new CancellationTokenSource();
            IsRequesting = true;
            // Connects only when logged in and no stream is open, so a second call while streaming
            // just clears IsRequesting.
            if (_devHandle != 0 && _videoStream.StreamHandle == 0)
            {
                // Only the three image sources are streamed. Any other source leaves video off.
                if (videoSource == HVT_VIDEO_SOURCE_EN.HVT_VS_IRIMAGE_MAJOR ||
                    videoSource == HVT_VIDEO_SOURCE_EN.HVT_VS_IRIMAGE_MINOR ||
                    videoSource == HVT_VIDEO_SOURCE_EN.HVT_VS_IRIMAGE_JPEG)
                {
                    Task.Run(async () =>
                    {
                        try
                        {
                            // Connects with InputVideoMode; Open passes that same value as
                            // videoSource.
                            int streamHandle = HVTNetInterface.HVT_StreamConnect(_devHandle, InputVideoMode, 0);
                            if (streamHandle > 0)
                            {
                                // DecoderHandle -1 marks "no decoder yet". The timer starts now
                                // but skips painting until ReceivingH264Stream stores a real
                                // decoder.
                                _videoStream.Running = 1;
                                _videoStream.StreamHandle = streamHandle;
                                _videoStream.DecoderHandle = -1;
                                _timerRefreshUI.Start();
                                IsRequesting = false;
                                await ReceivingH264Stream(_ctsForGettingStream);
                            }
                            else
                            {
                                IsRequesting = false;
                            }
                        }
                        catch (System.AccessViolationException ex)
                        {
                            IsRequesting = false;
                        }
                        catch (TaskCanceledException te)
                        {
                            IsRequesting = false;
                        }
                    }, _ctsForGettingStream.Token);
                }
                else
                {
                    IsRequesting = false;
                }
            }
            else
            {
                IsRequesting = false;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void StopShowingVideo()
        {
            // Order matters: stop painting first, then cancel the receive loop at its next delay,
            // disconnect the stream, and destroy the decoder last. Zeroing StreamHandle lets
            // StartShowingVideo connect again later.
            _timerRefreshUI.Stop();

            _ctsForGettingStream?.Cancel();
            IsRequesting = true;
            var handle = _videoStream.StreamHandle;

            if (handle > 0)
            {
                try
                {
                    HVTNetInterface.HVT_StreamDisconnect(handle);
                }
                catch (System.AccessViolationException ex)
                {

                    // Disconnect crashes are only logged, so the handle is still cleared below.
                    Console.WriteLine("HVT_StreamDisconnect Cashed:AccessViolationException.");
                }
                _videoStream.StreamHandle = 0;
            }

            if (_videoStream.DecoderHandle > 0)
            {
                HVTToolsInterface.HVT_DestroyDecoder(_videoStream.DecoderHandle);
                _videoStream.DecoderHandle = -1;
            }
            IsRequesting = false;
        }

        /// <summary>
        /// Sends the new colour bar id to the detector. Its return code and any access violation
        /// are ignored.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void SetColorBar(int colorId)
        {
            try
            {
                HVTNetInterface.HVT_DetectorSetConf(_devHandle, HVT_DETECTOR_CONF_EN.HVT_DK_COLORBAR, colorId);

            }
            catch (AccessViolationException ev)
            {

            }
        }

        /// <summary>
        /// Phase one polls every 5 ms until a frame type it recognises appears, then creates a
        /// matching decoder sized from that frame. Frames read in this phase are freed, not
        /// decoded. frame.type starts as HVT_FR_NULL, so a failed first read falls through to
        /// continue. Cancellation ends the wait by throwing from Task.Delay. A negative decoder id
        /// returns early, leaving DecoderHandle at -1 so the timer never paints.
        /// </summary>
        private async Task ReceivingH264Stream(CancellationTokenSource cts)
        {
            var frame = new HVT_FRAME_INFO_S();
            frame.type = HVT_FRAME_TYPE_EN.HVT_FR_NULL;
            int ret = 0, decoderId = -1;
            while (!cts.IsCancellationRequested)
            {
                await Task.Delay(5, cts.Token);
                ret = HVTNetInterface.HVT_GetStreamFrame(_videoStream.StreamHandle, HVT_CATCH_TYPE_EN.HVT_CT_BLOCK, ref frame);
                if (ret == 0)
                {
                    HVTNetInterface.HVT_FreeStreamFrame(_videoStream.StreamHandle, ref frame);
                }
                if (frame.type == HVT_FRAME_TYPE_EN.HVT_FR_JPEG)
                {
                    // 24 bits per pixel (G_BPP) matches the 3 bytes per pixel the timer reserves.
                    decoderId = HVTToolsInterface.HVT_CreateJpegDecoder(frame.width, frame.height, 8, G_BPP);
                }
                else if (frame.type == HVT_FRAME_TYPE_EN.HVT_FR_H264_TSO ||
                         frame.type == HVT_FRAME_TYPE_EN.HVT_FR_H264_VSO ||
                         frame.type == HVT_FRAME_TYPE_EN.HVT_FR_H264_DAT)
                {
                    decoderId = HVTToolsInterface.HVT_CreateH264Decoder(frame.width, frame.height, 8, G_BPP);
                }
                else if (frame.type == HVT_FRAME_TYPE_EN.HVT_FR_H265_TSO ||
                         frame.type == HVT_FRAME_TYPE_EN.HVT_FR_H265_VSO ||
                         frame.type == HVT_FRAME_TYPE_EN.HVT_FR_H265_DAT)
                {
                    decoderId = HVTToolsInterface.HVT_CreateH265Decoder(frame.width, frame.height, 8, G_BPP);
                }
                else
                {
                    continue;
                }
                break;
            }
            if (decoderId < 0)
            {
                return;
            }
            _videoStream.DecoderHandle = decoderId;
            _videoStream.DecW = frame.width;
            _videoStream.DecH = frame.height;

            // Phase two decodes every successfully read frame every 10 ms until cancelled. The
            // branches rely on the numeric order of HVT_FRAME_TYPE_EN. Every value at or below
            // HVT_FR_H264_DAT goes to the H.264 decoder, so the last branch gets only values above
            // it, up to HVT_FR_H265_DAT.
            while (_videoStream.Running != 0 && !cts.IsCancellationRequested)
            {
                await Task.Delay(10, cts.Token);
                ret = HVTNetInterface.HVT_GetStreamFrame(_videoStream.StreamHandle, HVT_CATCH_TYPE_EN.HVT_CT_BLOCK,
                    ref frame);
                if (ret == 0)
                {
                    if (frame.type <= HVT_FRAME_TYPE_EN.HVT_FR_H264_DAT)
                    {
                        HVTToolsInterface.HVT_DecodeH264Stream(_videoStream.DecoderHandle, frame.dat, frame.length, frame.seconds, frame.ticks);
                    }
                    else if (frame.type == HVT_FRAME_TYPE_EN.HVT_FR_JPEG)
                    {
                        HVTToolsInterface.HVT_DecodeJpegStream(_videoStream.DecoderHandle, frame.dat, frame.length, frame.seconds, frame.ticks);
                    }
                    else if (frame.type >= HVT_FRAME_TYPE_EN.HVT_FR_H264_TSO &&
                             frame.type <= HVT_FRAME_TYPE_EN.HVT_FR_H265_DAT)
                    {
                        HVTToolsInterface.HVT_DecodeH265Stream(_videoStream.DecoderHandle, frame.dat, frame.length, frame.seconds, frame.ticks);
                    }
                    // Frees a frame only after a read returned 0.
                    HVTNetInterface.HVT_FreeStreamFrame(_videoStream.StreamHandle, ref frame);
                }
            }
        }

        /// <summary>
        /// Paints a packed RGB buffer into the window's client area with GDI, centred. Stretch 1
        /// fills the area, stretch 2 keeps the aspect ratio, and any other value draws at source
        /// size. Example with stretch 2: a 640x480 source (ratio 1.333) in an 800x400 area (ratio
        /// 2) gives height 400, width (int)(400*1.333)=533, and left offset (800-533)/2=133.
        /// </summary>
        private static void CopyRGBToWnd(IntPtr pWnd, int srcWidth, int srcHeight, byte[] pRGB, int bpp, int stretch)
        {
            IntPtr hDC = LibImageHelper.GetDC(pWnd);
            LibImageHelper.RECT rect;
            LibImageHelper.GetClientRect(pWnd, out rect);

            int dstWidth, dstHeight;
            switch (stretch)
            {
                case 1:
                    dstWidth = rect.Width;
                    dstHeight = rect.Height;
                    break;

                case 2:
                    float srcRatio = srcWidth * 1.0f / srcHeight;
                    float dstRatio = rect.Width * 1.0f / rect.Height;
                    if (dstRatio > srcRatio) //控件过胖
                    {
                        dstHeight = rect.Height;
                        dstWidth = (int)(dstHeight * srcRatio);
                    }
                    else //控件过瘦
                    {
                        dstWidth = rect.Width;
                        dstHeight = (int)(dstWidth / srcRatio);
                    }
                    break;

                default:
                    dstWidth = srcWidth;
                    dstHeight = srcHeight;
                    break;
            }

            LibImageHelper.BITMAPINFOHEADER bitmapInfoHeader;
            bitmapInfoHeader.biSize = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(LibImageHelper.BITMAPINFOHEADER));
            bitmapInfoHeader.biWidth = srcWidth;
            // A negative height makes the bitmap top-down, so the first row of pRGB is drawn at
            // the top.
            bitmapInfoHeader.biHeight = srcHeight * -1;
            bitmapInfoHeader.biPlanes = 1;
            bitmapInfoHeader.biBitCount = (UInt16)bpp;
            bitmapInfoHeader.biCompression = LibImageHelper.BitmapCompressionMode.BI_RGB;
            bitmapInfoHeader.biSizeImage = 0;
            bitmapInfoHeader.biXPelsPerMeter = 0;
            bitmapInfoHeader.biYPelsPerMeter = 0;
            bitmapInfoHeader.biClrUsed = 0;
            bitmapInfoHeader.biClrImportant = 0;

            var info = new LibImageHelper.BITMAPINFO { bmiHeader = bitmapInfoHeader };
            // When the destination is larger than the client area, the centring offsets go
            // negative and GDI clips the image.
            LibImageHelper.StretchDIBits(
                hDC,
                rect.Left + ((rect.Width - dstWidth) / 2),
                rect.Top + ((rect.Height - dstHeight) / 2),
                dstWidth,
                dstHeight,
                0,
                0,
                srcWidth,
                srcHeight,
                pRGB,
                ref info,
                DIB_RGB_COLORS,
                SRCCOPY
                );
            // Every DC taken from GetDC is released on the same call.
            LibImageHelper.ReleaseDC(pWnd, hDC);
        }

        /// <summary>
        /// This is a struct stored in a field, so the code changes _videoStream's members in place.
        /// Copying it into a local would detach any later changes.
        /// </summary>
        private struct STREAM_PARAM_S
        {
            public int Running;
            public int StreamHandle;
            public int DecoderHandle;
            public int DecW;
            public int DecH;
        }

        /// <summary>
        /// Copies the decoder's latest RGB image into _decodedData and draws it letterboxed
        /// (stretch 2). The buffer is DecW*DecH*3 bytes with a DecW*3 stride and is reallocated
        /// only when the size changes. For example, 384x288 gives 331,776 bytes. The array is
        /// pinned so native code can write into it, and GotFrame fires at most once a second after
        /// a successful copy.
        /// </summary>
        private void TimerRefreshUI_Tick(object sender, EventArgs e)
        {
            int pitch = 0, freeData = 0;
            if (_videoStream.DecoderHandle >= 0 && _hWnd != IntPtr.Zero)
            {
                if (_decodedData == null || _decodedData.Length != _videoStream.DecW * _videoStream.DecH * 3)
                {
                    _decodedData = new byte[_videoStream.DecW * _videoStream.DecH * 3];
                }
                GCHandle pinnedArray = GCHandle.Alloc(_decodedData, GCHandleType.Pinned);
                IntPtr pointer = pinnedArray.AddrOfPinnedObject();
                if (HVTToolsInterface.HVT_CopyRGBData(_videoStream.DecoderHandle, pointer, _videoStream.DecW, _videoStream.DecH, _videoStream.DecW * 3, ref pitch, ref freeData) > 0)
                {
                    CopyRGBToWnd(_hWnd, _videoStream.DecW, _videoStream.DecH, _decodedData, G_BPP, 2);
                    if ((DateTime.Now - _timeGotFrameReport).TotalMilliseconds > 1000)
                    {
                        _timeGotFrameReport = DateTime.Now;
                        RaiseGotFrame(new GotFrameEventArgs { BufferSize = (uint)_decodedData.Length });
                    }
                }
                // Unpins the buffer on every tick so the GC can move it between ticks.
                if (pinnedArray.IsAllocated)
                {
                    pinnedArray.Free();
                }
            }
        }

        /// <summary>
        /// Static, so it is shared by every camera instance.
        /// </summary>
        private static bool _isInitedHTVToolInterface = false;
        /// <summary>
        /// 0 means not logged in. Close resets it to 0 after logging out.
        /// </summary>
        private int _devHandle;

        private IntPtr _hWnd;

        // Currently there is only one stream.
        private STREAM_PARAM_S _videoStream = new STREAM_PARAM_S();

        private CancellationTokenSource _ctsForGettingStream;

        /// <summary>
        /// Reused across ticks to avoid allocating a new frame buffer 33 times a second.
        /// </summary>
        private byte[] _decodedData;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first painted frame raises GotFrame at once.
        /// </summary>
        private DateTime _timeGotFrameReport;
        private HVT_DETECTOR_CONF_S _conf = new HVT_DETECTOR_CONF_S();
        private readonly System.Timers.Timer _timerRefreshUI = new System.Timers.Timer();

        private bool _isInitHVT = false;

        /// <summary>
        /// 24 bits per pixel equals 3 bytes, matching the *3 sizes used for the buffer and stride.
        /// </summary>
        private const int G_BPP = 24;
        /// <summary>
        /// Standard Win32 values: DIB_RGB_COLORS means pixels are literal RGB, and SRCCOPY copies
        /// the source without blending.
        /// </summary>
        private const int DIB_RGB_COLORS = 0;
        private const int SRCCOPY = 0x00CC0020;

        private const int BI_RGB = 0;
    }
}
