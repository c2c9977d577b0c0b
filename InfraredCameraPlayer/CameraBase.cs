using System;

namespace InfraredCameraPlayer
{
    /// <summary>
    /// Base for camera back ends. Setting InputVideoMode restarts the stream, and setting
    /// ColorBoardID sends the colour bar to the device only while the mode is HVT_VS_IRIMAGE_MAJOR.
    /// </summary>
    public abstract class CameraBase
    {
        /// <summary>
        /// Opens and starts showing the video from web camera.
        /// </summary>
        /// <param name="url">The URL for the camera.</param>
        /// <param name="hWnd">The window handle for showing the img</param>
        /// <returns>Success or not.</returns>
        public abstract bool Open(string url, IntPtr hWnd);

        /// <summary>
        /// Closes the camera.
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// Starts recording the video.
        /// </summary>
        /// <returns>if it start recording or not.</returns>
        public abstract bool StartRecordVideoToSD();

        /// <summary>
        /// Stops recording the video.
        /// </summary>
        /// <returns>if it stop recording or not.</returns>
        public abstract bool StoptRecordVideoToSD();

        /// <summary>
        /// Take a photo and save it into SD card
        /// </summary>
        /// <returns>if it take photo or not.</returns>
        public abstract bool TakePhotoToSD();

        /// <summary>
        /// get a pint temp
        /// </summary>
        /// <param name="x">x position</param>
        /// <param name="y">y position</param>
        /// <param name="temp">the point temp</param>
        /// <returns>get temp success or not.</returns>
        public abstract bool GetPointTemperature(int x, int y, out float temp);

        /// <summary>
        /// Fills state with the frame-wide temperature statistics and returns whether the device
        /// answered.
        /// </summary>
        public abstract bool GetTempState(ref HVTNetInterface.HVT_TEMP_STAT_S state);

        /// <summary>
        /// Report a frame has decoded.
        /// </summary>
        public event EventHandler<GotFrameEventArgs> GotFrame;

        /// <summary>
        /// get the point temp
        /// </summary>
        public float TemperatureOfPoint { get; set; }

        /// <summary>
        /// get the recording status
        /// </summary>
        public bool IsRecordingVideo { get; set; }

        /// <summary>
        /// get if it is requesting for tacking a photo.
        /// </summary>
        public bool RequestingForTakingPhoto { get; set; }

        /// <summary>
        /// get or set the input video mode.
        /// </summary>
        public HVT_VIDEO_SOURCE_EN InputVideoMode
        {
            get => _InputVideoMode;
            set
            {
                // Only a real change restarts the stream, so assigning the current mode keeps the
                // open connection.
                if (_InputVideoMode != value)
                {
                    _InputVideoMode = value;
                    // Stop must run before Start. CppAPICamera.StartShowingVideo connects nothing
                    // while a stream handle is still set.
                    StopShowingVideo();
                    StartShowingVideo(_InputVideoMode);
                }
            }
        }

        /// <summary>
        /// get the colorboard's id
        /// </summary>
        public int ColorBoardID
        {
            get => _ColorBoardID;
            set
            {
                if (_ColorBoardID != value)
                {
                    // The ID is stored in every mode. Switching InputVideoMode later does not send
                    // it again.
                    _ColorBoardID = value;
                    if (InputVideoMode == HVT_VIDEO_SOURCE_EN.HVT_VS_IRIMAGE_MAJOR)
                    {
                        SetColorBar(_ColorBoardID);
                    }
                }
            }
        }

        /// <summary>
        /// get if it is requesting for recording
        /// </summary>
        public bool RequestingForRecording { get; set; }

        /// <summary>
        /// get if it is getting point temperature enabled
        /// </summary>
        public bool IsGettingPointTemperatureEnabled { get; set; }

        /// <summary>
        /// get if it is getting the data in one frame enabled
        /// </summary>
        public bool IsGettingAllDataInOneFrameEnabled { get; set; }

        /// <summary>
        /// get the mouse X position
        /// </summary>
        public int PointX { get; set; }

        /// <summary>
        /// get the mouse y position
        /// </summary>
        public int PointY { get; set; }

        /// <summary>
        /// get the max temperature in one frame
        /// </summary>
        public float MaxTempInOneFrame { get; set; }

        /// <summary>
        /// get the min temperature in one frame
        /// </summary>
        public float MinTempInOneFrame { get; set; }
        /// <summary>
        /// get the average temperature in one frame
        /// </summary>
        public float AvgTempInOneFrame { get; set; }

        /// <summary>
        /// True while a stream is being connected or torn down. CppAPICamera sets it around
        /// StartShowingVideo and StopShowingVideo.
        /// </summary>
        public bool IsRequesting { get; set; }

        /// <summary>
        /// Camera video width.
        /// </summary>
        public int CameraVideoWidth { get; protected set; }

        /// <summary>
        /// Camera video height.
        /// </summary>
        public int CameraVideoHeight { get; protected set; }

        /// <summary>
        /// This is to help all derived classes to realize real frame raising.
        /// </summary>
        /// <param name="e">Event args.</param>
        protected void RaiseGotFrame(GotFrameEventArgs e)
            => GotFrame?.Invoke(this, e);

        /// <summary>
        /// Connects and starts the stream for videoSource. It may return before frames arrive.
        /// </summary>
        protected abstract void StartShowingVideo(HVT_VIDEO_SOURCE_EN videoSource);

        /// <summary>
        /// Releases the stream and decoder so StartShowingVideo can connect again.
        /// </summary>
        protected abstract void StopShowingVideo();

        protected abstract void SetColorBar(int colorId);

        /// <summary>
        /// Used until a derived Open reads the detector's own colour bar.
        /// </summary>
        private int _ColorBoardID = 3;

        private HVT_VIDEO_SOURCE_EN _InputVideoMode = HVT_VIDEO_SOURCE_EN.HVT_VS_IRIMAGE_MAJOR;
    }

    /// <summary>
    /// Raised at most once per second by CppAPICamera. BufferSize is the decoded RGB buffer length.
    /// </summary>
    public class GotFrameEventArgs : EventArgs
    {
        /// <summary>
        /// Size of current buffer.
        /// </summary>
        public UInt32 BufferSize { get; set; }
    }
}
