/*
 * Drives a DirectShow camera graph that previews video, can record it to an AVI file, and hands
 * single frames to GotBitmap subscribers. Open builds the graph through InitGraph4, runs it and
 * starts a background loop. Each pass of that loop calls GetBitMap, which resets m_PictureReady,
 * clears m_bGotOne and waits. Meanwhile the sample grabber's BufferCB copies the next RGB24 frame
 * into savedArray, turns it into _image with GetImage and signals back. SaveSizeInfo must run once
 * the grabber is connected, because BufferCB and GetImage rely on the width, height, stride and
 * buffer it sets. Pause and Open switch the graph between paused and running, Close cancels the
 * loop, stops the graph and releases it, and GetCurrentFrame reads the picture shown by the
 * windowless VMR9 renderer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using DirectShowLib;

namespace CameraControl
{
    public class Capture : ISampleGrabberCB
    {
        /// <summary>
        /// Graph built by whichever InitGraph variant ran; CloseGraph releases it and sets it to
        /// null.
        /// </summary>
        private IFilterGraph2 m_FilterGraph;
        /// <summary>
        /// The same COM object as m_FilterGraph, seen through IMediaControl; Open, Pause and Close
        /// drive Run, Pause and Stop through it.
        /// </summary>
        private IMediaControl m_mediaCtrl;
        /// <summary>
        /// Handshake between the grabber's streaming thread and the polling task: GetBitMap resets
        /// it and waits, and BufferCB sets it after storing a frame.
        /// </summary>
        private ManualResetEvent m_PictureReady;
        /// <summary>
        /// Volatile because both the grabber callback thread and the polling task write it. While
        /// it is true BufferCB drops incoming samples, and GetBitMap clears it to ask for exactly
        /// one new frame.
        /// </summary>
        private volatile bool m_bGotOne = false;
        /// <summary>
        /// Count of samples BufferCB skipped because no frame was requested or the graph was not
        /// running.
        /// </summary>
        private int m_Dropped;
        /// <summary>
        /// Together with m_bPaused this gives three states: stopped (both false), running, and
        /// paused (only m_bPaused true).
        /// </summary>
        private bool m_bRunning;
        private bool m_bPaused;
        private int _videoWidth;
        private int _videoHeight;
        /// <summary>
        /// Bytes per row as computed in SaveSizeInfo, width times bytes per pixel with no padding;
        /// for example 640 pixels at 24 bits gives 1920.
        /// </summary>
        private int _stride;
        private int _imageSize;
        /// <summary>
        /// Average frame interval in milliseconds: AvgTimePerFrame is in 100-nanosecond units, so
        /// 333333 divided by 10000 gives 33.
        /// </summary>
        private long _fpsAvgDelay;
        /// <summary>
        /// Destination for each copied sample. SaveSizeInfo allocates it with the connected
        /// format's ImageSize, and GetImage pins it while building a Bitmap.
        /// </summary>
        private byte[] savedArray;
        IntPtr ip = IntPtr.Zero;
        /// <summary>
        /// A new source is created on every fresh Open, and Close cancels it to end the polling
        /// loop.
        /// </summary>
        private CancellationTokenSource _cancelTokenSource;
        /// <summary>
        /// Builder kept in a field so the SetConfigParms overload can search the capture pin
        /// through it. InitGraph4 releases it and sets it to null once the graph is built.
        /// </summary>
        private ICaptureGraphBuilder2 capGraph;
        /// <summary>
        /// Latest frame converted by BufferCB. GetBitMap returns whatever it holds, so after a wait
        /// timeout the previous frame is returned again.
        /// </summary>
        private Image _image;
        /// <summary>
        /// Set by InitGraph4 only when VideoViewHandle is non-zero, and it is the same COM object
        /// as the VMR9 renderer; GetCurrentFrame returns null while it is null.
        /// </summary>
        private IVMRWindowlessControl9 windowlessControl=null;
        /// <summary>
        /// Window into which the VMR9 renderer clips its output. A zero handle means InitGraph4
        /// adds no renderer of its own.
        /// </summary>
        private IntPtr _videoViewHandle;
        /// <summary>
        /// Width and height of the destination rectangle for the windowless renderer, 800 by 600
        /// unless changed before the graph is built.
        /// </summary>
        private int _desiredWidth=800;
        private int _desiredHeight=600;

        /// <summary>
        /// Binds RtlMoveMemory from Kernel32 as a raw copy of Length bytes from Source to
        /// Destination.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        private static extern void CopyMemory(IntPtr Destination, IntPtr Source, int Length);

        /// <summary>Expose the video width value of this instance of the Capture class.</summary>
        public int Width
        {
            // Stays 0 until SaveSizeInfo reads a connected VideoInfo format, as do Height and
            // Stride.
            get { return _videoWidth; }
        }

        /// <summary>Expose the video height value of this instance of the Capture class.</summary>
        public int Height
        {
            get { return _videoHeight; }
        }

        /// <summary>Expose the stride value of this instance of the Capture class.</summary>
        public int Stride
        {
            get { return _stride; }
        }

        /// <summary>
        /// Write-only from outside. It has to be set before Open, because InitGraph4 reads it only
        /// while building the graph.
        /// </summary>
        public IntPtr VideoViewHandle
        {
            private get { return _videoViewHandle; }
            set { _videoViewHandle = value; }
        }

        /// <summary>
        /// Read only while InitGraph4 sizes the video rectangle, so changes after Open do not move
        /// the picture already on screen.
        /// </summary>
        public int DesiredWidth
        {
            private get { return _desiredWidth; }
            set { _desiredWidth = value; }
        }

        public int DesiredHeight
        {
            private get { return _desiredHeight; }
            set { _desiredHeight = value; }
        }

        /// <summary>
        /// Raised from the thread-pool task started in Open, not from the thread that called Open,
        /// so handlers that touch UI must marshal back themselves.
        /// </summary>
        public event EventHandler<FrameEventArgs> GotBitmap;

        /// <summary>Create an instance of the Capture Class.  This class provides simple ability to use a video camera for
        /// basic image capture</summary>
        public Capture()
        {
            // Starts non-signalled; GetBitMap resets it again before every wait anyway.
            m_PictureReady = new ManualResetEvent(false);
            // Set up other variables
            m_bRunning = false;
        }

        /// <summary>Open the camera an prepare it for image capture.</summary>
        /// <param name="setting">Setting for video capture</param>
        /// <param name="isRecording">Recording flag</param>
        /// <param name="filename">Filename</param>
        public void Open(CaptureSetting setting, bool isRecording, string filename = null)
        {
            // Open and Close lock the same object so building and tearing down the graph cannot
            // interleave. Pause takes no lock.
            lock (this)
            {
                // Resume a paused graph instead of building another one
                if (m_bPaused)
                {
                    // Resumes the existing graph. The polling loop started by the first Open keeps
                    // running through a pause, so no new task is created here.
                    DsError.ThrowExceptionForHR(m_mediaCtrl.Run());
                    m_bPaused = false;
                    m_bRunning = true;
                }
                // Don't try to assign a device if one is already assigned
                else if (!m_bRunning)
                {
                    // Removes any file already at the target path before the graph builder sets it
                    // up as the AVI output.
                    if (isRecording && !string.IsNullOrEmpty(filename) && System.IO.File.Exists(filename))
                    {
                        System.IO.File.Delete(filename);
                    }

                    // Only InitGraph4 is used here; it receives the requested media type from the
                    // setting's mode and recording choices.
                    InitGraph4(setting.VideoInputDevice, setting.VideoCompressor, setting.AudioInputDevice, setting.AudioCompressor, setting.Mode.Media, setting.Bpp, isRecording, filename);

                    // Run comes after the graph is fully built; if it fails the exception leaves
                    // m_bRunning false and no polling task is started.
                    DsError.ThrowExceptionForHR(m_mediaCtrl.Run());
                    m_bRunning = true;

                    // Set to true before the loop starts so that BufferCB drops frames until
                    // GetBitMap asks for the first one.
                    m_bGotOne = true;
                    _cancelTokenSource = new CancellationTokenSource();
                    var token = _cancelTokenSource.Token;
                    // Polling loop: each pass asks for one frame, raises GotBitmap if one came
                    // back, then yields for 5 ms. It checks the token only at the top of each
                    // pass.
                    Task.Run(async () =>
                    {
                        while (!token.IsCancellationRequested)
                        {
                            // Blocks this pool thread for up to 5 seconds while waiting for
                            // BufferCB to signal.
                            var image = GetBitMap();
                            // The result is null until BufferCB has stored a frame, or when
                            // GetImage rejected the video size.
                            if (image != null)
                            {
                                // The event carries the frame together with the source size read
                                // by SaveSizeInfo; while paused the same stale image is raised
                                // again after each 5-second timeout.
                                GotBitmap?.Invoke(this, new FrameEventArgs()
                                {
                                    Image = image,
                                    VideoSourcSize = new Size(_videoWidth, _videoHeight),
                                });
                            }
                            // The delay is not tied to the token, so cancellation takes effect
                            // only after the current wait and delay finish.
                            await Task.Delay(5);
                        }
                    }, token);
                }
            }
        }

        /// <summary>Pause the camera.</summary>
        public void Pause()
        {
            // Pauses only a running graph. The polling loop stays alive so a later Open can resume
            // it, and BufferCB drops samples meanwhile because m_bRunning is false.
            if (m_bRunning)
            {
                DsError.ThrowExceptionForHR(m_mediaCtrl.Pause());
                m_bRunning = false;
                m_bPaused = true;
            }
        }

        /// <summary>Stop and Close the camera.</summary>
        public void Close()
        {
            lock (this)
            {
                // Does nothing unless Open succeeded, so a second Close, or a Close with no Open,
                // leaves everything as it is.
                if (m_bRunning || m_bPaused)
                {
                    // Ends the polling loop after its current wait; a GetBitMap already blocking
                    // may still take up to 5 seconds to return.
                    _cancelTokenSource.Cancel();
                    m_bRunning = false;
                    m_bPaused = false;
                    // Errors from Stop are swallowed so that the graph is still released below.
                    try
                    {
                        // Stop the graph
                        if (m_mediaCtrl != null)
                        {
                            DsError.ThrowExceptionForHR(m_mediaCtrl.Stop());

                            // Only the reference is dropped; the underlying object is the graph,
                            // which CloseGraph releases.
                            m_mediaCtrl = null;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    CloseGraph();
                }
            }
        }

        /// <summary>
        /// Returns the frame the VMR9 renderer is showing. The result is null when the graph is not
        /// running, when no windowless renderer was built, or when the capture fails.
        /// </summary>
        public Image GetCurrentFrame()
        {
            if (!m_bRunning)
            {
                return null;
            }

            if (windowlessControl != null)
            {
                IntPtr data = IntPtr.Zero;
                Bitmap returnImage = null;
                try
                {
                    // GetCurrentImage hands back a task-memory block that holds a BITMAPINFOHEADER
                    // followed directly by the pixels.
                    DsError.ThrowExceptionForHR(windowlessControl.GetCurrentImage(out data));
                    if (data != IntPtr.Zero)
                    {
                        var b = new BitmapInfoHeader();
                        // Fills the header from the start of the block to learn width, height and
                        // bit depth.
                        Marshal.PtrToStructure(data, b);
                        // Pixels start 40 bytes in, right after the header. The stride is
                        // BitCount/8 × Width, for example 32 bits at 640 pixels gives 2560. The
                        // outer Bitmap copies the pixels, so the block can be freed afterwards.
                        returnImage = new Bitmap(new Bitmap(b.Width, b.Height, b.BitCount / 8 * b.Width, PixelFormat.Format32bppRgb, new IntPtr(data.ToInt64() + 40)));
                        // The block stores rows bottom-up; Rotate180FlipX is the same as a
                        // vertical flip, which puts the top row first.
                        returnImage.RotateFlip(RotateFlipType.Rotate180FlipX);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Runs even after a failure. FreeCoTaskMem does nothing for IntPtr.Zero, so it
                    // is harmless when no image was returned.
                    Marshal.FreeCoTaskMem(data);
                }

                return returnImage;
            }

            return null;
        }


        /// <summary>
        /// Release the unmanaged buffers.
        /// </summary>
        public void Dispose()
        {
            // Closes only the frame event. Close should be called first, because BufferCB and
            // GetBitMap use this event while the graph runs.
            if (m_PictureReady != null)
            {
                m_PictureReady.Close();
                m_PictureReady = null;
            }
        }

        /// <summary>Set up the capture graph for each sepcific case</summary>
        /// <param name="videoInputDevice">The capture device to use</param>
        /// <param name="videoCompressDevice"></param>
        /// <param name="audioDevice"></param>
        /// <param name="audioCompressDevice"></param>
        /// <param name="type">Sample Grabber format type</param>
        /// <param name="iBpp">Bits Per Pixel (8-16-24-32)</param>
        /// <param name="isRecording"></param>
        /// <param name="saveFilename"></param>
        private void InitGraph(DsDevice videoInputDevice, DsDevice videoCompressDevice, DsDevice audioDevice, DsDevice audioCompressDevice, AMMediaType type, short iBpp,
            bool isRecording, string saveFilename)
        {
            // Every local COM reference here is released in the finally block; the graph keeps its
            // own references to the filters added to it.
            ISampleGrabber sampGrabber = null;
            IBaseFilter capFilter = null;
            IBaseFilter compressorFilter = null;
            IBaseFilter renderer = null;

            IPin pRenderIn = null;
            IPin pCompressorIn = null;
            IPin pGrabberIn = null;

            IAMVideoControl videoControl = null;

            // Get the graphbuilder object
            m_FilterGraph = new FilterGraph() as IFilterGraph2;
            // Same object as the graph, cast so Open and Close can run and stop it.
            m_mediaCtrl = m_FilterGraph as IMediaControl;

            try
            {
                capGraph = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;
                int hr = capGraph.SetFiltergraph(m_FilterGraph);
                Marshal.ThrowExceptionForHR(hr);

                // Add the video device
                hr = m_FilterGraph.AddSourceFilterForMoniker(videoInputDevice.Mon, null, videoInputDevice.Name, out capFilter);
                DsError.ThrowExceptionForHR(hr);

                // See if we can find the still pin
                IPin pStill = DsFindPin.ByCategory(capFilter, PinCategory.Still, 0);
                // Takes the device's Still pin for the grabber, falling back to its Preview pin.
                if (pStill == null)
                {
                    pStill = DsFindPin.ByCategory(capFilter, PinCategory.Preview, 0);
                }

                // The device has neither pin, so a Smart Tee is placed on its Capture pin: the
                // tee's Preview output feeds the grabber and its Capture output feeds the
                // renderer.
                if (pStill == null)
                {
                    // if we didn't find it, add a smart tee
                    IPin pTestRaw = null;
                    IPin pTest = null;
                    IBaseFilter smartTee = new SmartTee() as IBaseFilter;

                    try
                    {
                        DsError.ThrowExceptionForHR(m_FilterGraph.AddFilter(smartTee, "Smart Tee"));

                        pTestRaw = DsFindPin.ByCategory(capFilter, PinCategory.Capture, 0);
                        pTest = DsFindPin.ByDirection(smartTee, PinDirection.Input, 0);
                        DsError.ThrowExceptionForHR(m_FilterGraph.Connect(pTestRaw, pTest));

                        pStill = DsFindPin.ByName(smartTee, "Preview");
                        pCompressorIn = DsFindPin.ByName(smartTee, "Capture");

                        // On this path the format is applied to the camera's Capture pin, which
                        // drives both tee outputs.
                        SetConfigParms(pTestRaw, type, iBpp);
                    }
                    finally
                    {
                        if (pTestRaw != null)
                        {
                            Marshal.ReleaseComObject(pTestRaw);
                        }
                    }
                }
                else
                {
                    // On this path videoControl is set when the device filter exposes
                    // IAMVideoControl, and the check further down uses it to pick the connection
                    // order.
                    videoControl = capFilter as IAMVideoControl;
                    pCompressorIn = DsFindPin.ByCategory(capFilter, PinCategory.Capture, 0);
                    // The requested format goes onto the pin that will feed the grabber.
                    SetConfigParms(pStill, type, iBpp);
                }

                // Insert out renderer filter
                renderer = new VideoRendererDefault() as IBaseFilter;
                int hr0 = m_FilterGraph.AddFilter(renderer, "Video Mixing Renderer 9");
                DsError.ThrowExceptionForHR(hr0);

                // Get a ref to the IPin for the rendererer
                pRenderIn = DsFindPin.ByDirection(renderer, PinDirection.Input, 0);

                // Insert the sample grabber for callbacks
                sampGrabber = new SampleGrabber() as ISampleGrabber;

                // compressorFilter holds the grabber's IBaseFilter here, which is the interface
                // AddFilter and pin lookup need.
                compressorFilter = sampGrabber as IBaseFilter;

                // Set the media type
                SetConfigSampleGrabber(sampGrabber, type);

                DsError.ThrowExceptionForHR(hr0);

                // Get the grabber's input pin
                pGrabberIn = DsFindPin.ByDirection(compressorFilter, PinDirection.Input, 0);
                DsError.ThrowExceptionForHR(m_FilterGraph.AddFilter(compressorFilter, "SampleGrabber"));

                // Without videoControl the grabber branch is connected first and a failure is
                // ignored, then the renderer branch; with it the renderer branch goes first and
                // both connection failures are ignored.
                if (videoControl == null)
                {
                    try
                    {
                        hr = m_FilterGraph.Connect(pStill, pGrabberIn);
                        DsError.ThrowExceptionForHR(hr);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    hr = m_FilterGraph.Connect(pCompressorIn, pRenderIn);
                }
                else
                {
                    try
                    {
                        hr = m_FilterGraph.Connect(pCompressorIn, pRenderIn);
                    }
                    catch
                    {
                        // ignored
                    }

                    try
                    {
                        hr = m_FilterGraph.Connect(pStill, pGrabberIn);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                // Must follow the connections, because SaveSizeInfo reads the grabber's connected
                // media type.
                SaveSizeInfo(sampGrabber);
            }
            catch (Exception)
            {
                // On any failure the device filter and graph are released, m_FilterGraph is
                // cleared, and the exception is rethrown to Open.
                if (capFilter != null)
                {
                    Marshal.ReleaseComObject(capFilter);
                }

                if (m_FilterGraph != null)
                {
                    Marshal.ReleaseComObject(m_FilterGraph);
                    m_FilterGraph = null;
                }

                throw;
            }
            finally
            {
                // Releases only this method's runtime wrappers; the filters stay alive inside the
                // graph.
                if (sampGrabber != null)
                {
                    Marshal.ReleaseComObject(sampGrabber);
                    sampGrabber = null;
                }

                if (pRenderIn != null)
                {
                    Marshal.ReleaseComObject(pRenderIn);
                    pRenderIn = null;
                }

                if (pGrabberIn != null)
                {
                    Marshal.ReleaseComObject(pGrabberIn);
                    pGrabberIn = null;
                }

                if (pCompressorIn != null)
                {
                    Marshal.ReleaseComObject(pCompressorIn);
                    pCompressorIn = null;
                }
            }
        }


        /// <summary>Set up the capture graph for each sepcific case</summary>
        /// <param name="dev">The capture device to use</param>
        /// <param name="videoCompressDevice"></param>
        /// <param name="audioDevice"></param>
        /// <param name="audioCompressDevice"></param>
        /// <param name="type">Sample Grabber format type</param>
        /// <param name="iBpp">Bits Per Pixel (8-16-24-32)</param>
        /// <param name="isRecording"></param>
        /// <param name="saveFilename"></param>
        public void InitGraph2(DsDevice dev, DsDevice videoCompressDevice, DsDevice audioDevice, DsDevice audioCompressDevice, AMMediaType type, short iBpp,
            bool isRecording, string saveFilename)
        {
            // Like the other builders, this replaces any graph already held in m_FilterGraph and
            // m_mediaCtrl.
            m_FilterGraph = new FilterGraph() as IFilterGraph2;
            m_mediaCtrl = m_FilterGraph as IMediaControl;

            IBaseFilter capFilter = null;
            IBaseFilter videoCompressFilter = null;
            ICaptureGraphBuilder2 graphBuilder = null;
            ISampleGrabber sampGrabber = null;
            IBaseFilter baseGrabFlt = null;

            IBaseFilter audioFilter = null;
            IBaseFilter audioCompressFilter = null;

            IBaseFilter fileOutput = null;
            IFileSinkFilter fileIn = null;

            try
            {
                graphBuilder = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;
                capGraph = graphBuilder;
                int hr = graphBuilder.SetFiltergraph(m_FilterGraph);
                DsError.ThrowExceptionForHR(hr);
                // Add the video device
                hr = m_FilterGraph.AddSourceFilterForMoniker(dev.Mon, null, dev.Name, out capFilter);
                DsError.ThrowExceptionForHR(hr);
                // May replace capFilter with a Smart Tee wired to the camera, which is why it is
                // passed by ref; the returned pin is the camera's Capture-category pin.
                IPin pCaptureOut = TryGetPinCaptureOut(ref capFilter);

                // Applies the requested format to the camera's Capture pin before any stream is
                // rendered.
                SetConfigParms(pCaptureOut, type, iBpp);

                // Insert the sample grabber for callbacks
                sampGrabber = new SampleGrabber() as ISampleGrabber;
                baseGrabFlt = sampGrabber as IBaseFilter;

                // Set the media type
                SetConfigSampleGrabber(sampGrabber, type);
                DsError.ThrowExceptionForHR(hr);

                // The grabber must be in the graph before RenderStream can route the preview
                // through it.
                hr = m_FilterGraph.AddFilter(baseGrabFlt, "Ds.NET Grabber");
                DsError.ThrowExceptionForHR(hr);

                // Compressors are added only when recording; the audio source is added either way.
                if (isRecording)
                {
                    if (videoCompressDevice != null)
                    {
                        videoCompressFilter = CreateFilter(videoCompressDevice);
                        hr = m_FilterGraph.AddFilter(videoCompressFilter, "Video Compressor");
                        DsError.ThrowExceptionForHR(hr);
                    }
                }

                if (audioDevice != null)
                {
                    hr = m_FilterGraph.AddSourceFilterForMoniker(audioDevice.Mon, null, audioDevice.Name, out audioFilter);
                    DsError.ThrowExceptionForHR(hr);
                }

                if (isRecording)
                {
                    if (audioCompressDevice != null)
                    {
                        audioCompressFilter = CreateFilter(audioCompressDevice);
                        hr = m_FilterGraph.AddFilter(audioCompressFilter, "Audio Compressor");
                        DsError.ThrowExceptionForHR(hr);
                    }
                }

                // The preview is rendered into the grabber as its end point, so the builder
                // connects camera output to the grabber's input and leaves the grabber output
                // unconnected.
                IBaseFilter mux = baseGrabFlt;

                if (isRecording)
                {
                    // Creates the AVI mux that is returned in fileOutput, plus the file writer
                    // behind it, for the given path.
                    hr = graphBuilder.SetOutputFileName(MediaSubType.Avi, saveFilename, out fileOutput, out fileIn);
                    DsError.ThrowExceptionForHR(hr);
                }

                // Preview video from the device into the grabber, with any converters the builder
                // needs inserted between them.
                hr = graphBuilder.RenderStream(PinCategory.Preview, MediaType.Video, capFilter, null, mux);
                DsError.ThrowExceptionForHR(hr);
                if (audioDevice != null)
                {
                    // A null sink lets the builder pick the default audio renderer for the
                    // preview.
                    hr = graphBuilder.RenderStream(PinCategory.Preview, MediaType.Audio, audioFilter, null, null);
                    DsError.ThrowExceptionForHR(hr);
                }

                if (isRecording)
                {
                    // Capture video through the optional compressor, where null means none, into
                    // the AVI mux.
                    hr = graphBuilder.RenderStream(PinCategory.Capture, MediaType.Video, capFilter, videoCompressFilter, fileOutput);
                    DsError.ThrowExceptionForHR(hr);

                    if (audioDevice != null)
                    {
                        hr = graphBuilder.RenderStream(PinCategory.Capture, MediaType.Audio, audioFilter, audioCompressFilter, fileOutput);
                        DsError.ThrowExceptionForHR(hr);
                    }
                }

                // Reads the connected format now that the grabber has an input connection.
                SaveSizeInfo(sampGrabber);
            }
            catch (Exception)
            {
                // On failure only the graph is released here, while the finally block still
                // releases the other local references, before rethrowing.
                if (m_FilterGraph != null)
                {
                    Marshal.ReleaseComObject(m_FilterGraph);
                    m_FilterGraph = null;
                }

                throw;
            }
            finally
            {
                // Releases whichever filter capFilter points to by now, which is the Smart Tee if
                // TryGetPinCaptureOut swapped it in.
                if (capFilter != null)
                {
                    Marshal.ReleaseComObject(capFilter);
                }

                if (videoCompressFilter != null)
                {
                    Marshal.ReleaseComObject(videoCompressFilter);
                }

                if (audioFilter != null)
                {
                    Marshal.ReleaseComObject(audioFilter);
                }

                if (audioCompressFilter != null)
                {
                    Marshal.ReleaseComObject(audioCompressFilter);
                }


                if (sampGrabber != null)
                {
                    Marshal.ReleaseComObject(sampGrabber);
                    sampGrabber = null;
                }

                if (graphBuilder != null)
                {
                    Marshal.ReleaseComObject(graphBuilder);
                }

                if (fileOutput != null)
                {
                    Marshal.ReleaseComObject(fileOutput);
                    fileOutput = null;
                }

                if (fileIn != null)
                {
                    Marshal.ReleaseComObject(fileIn);
                    fileIn = null;
                }
            }
        }

        /// <summary>Set up the capture graph for each sepcific case</summary>
        /// <param name="videoCapture">The capture device to use</param>
        /// <param name="videoCompressDevice"></param>
        /// <param name="audioDevice"></param>
        /// <param name="audioCompressDevice"></param>
        /// <param name="type">Sample Grabber format type</param>
        /// <param name="iBpp">Bits Per Pixel (8-16-24-32)</param>
        /// <param name="isRecording"></param>
        /// <param name="saveFilename"></param>
        private void InitGraph3(DsDevice videoCapture, DsDevice videoCompressDevice, DsDevice audioDevice, DsDevice audioCompressDevice, AMMediaType type, short iBpp,
            bool isRecording, string saveFilename)
        {
            //must define output file
            IFileSinkFilter fileOutput = null;

            // Builds the graph by connecting pins one by one instead of through RenderStream,
            // reporting each failure through checkHR.
            m_FilterGraph = new FilterGraph() as IFilterGraph2;
            m_mediaCtrl = m_FilterGraph as IMediaControl;

            ICaptureGraphBuilder2 graphBuilder = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;

            // capGraph is set to the builder before the result is checked, so it holds the builder
            // even when SetFiltergraph fails.
            int hr = graphBuilder.SetFiltergraph(m_FilterGraph);
            capGraph = graphBuilder;
            checkHR(hr, " Could not get Capture Graph Builder 2");

            IFilterGraph2 pGraph = m_FilterGraph;

            //Add videoCapture source to a filter graph
            checkHR(((IFilterGraph2)new FilterGraph()).AddSourceFilterForMoniker(videoCapture.Mon, null, videoCapture.Name, out IBaseFilter capFilter),

                " Could not add Video capture source");

            // The source filter created through AddSourceFilterForMoniker is added to pGraph here
            // under its own name.
            int desired = pGraph.AddFilter(capFilter, "added cap filter");

            checkHR(desired,
                "Add filter");

            // Finds the camera's Capture-category output, adding a Smart Tee and swapping
            // capFilter to it when there is no Still or Preview pin.
            IPin pStill = TryGetPinCaptureOut(ref capFilter);

            SetConfigParms(pStill, type, iBpp);
            IPin pCam = pStill;

            checkHR(desired, "Cannot connect camera");


            IBaseFilter sampleGrabber = new SampleGrabber() as IBaseFilter;

            checkHR(pGraph.AddFilter(sampleGrabber, "sample grabber"), "Add sample grabber");



            // The grabber's pins are found by name; SetCallback with mode 1 then routes each
            // sample buffer to BufferCB.
            IPin iSampGrab0 = GetPin(sampleGrabber, "Input");
            IPin iSampGrab1 = GetPin(sampleGrabber, "Output");

            // Configure the sample grabber
            int hr2 = (sampleGrabber as ISampleGrabber).SetCallback(this, 1);
            DsError.ThrowExceptionForHR(hr2);


            // A null renderer ends the grabber branch so samples pass through the grabber without
            // being displayed.
            IBaseFilter hnull = new NullRenderer() as IBaseFilter;

            checkHR(pGraph.AddFilter(hnull, "hnull"),
                    "Add hnull");

            IPin pinNull = GetPin(hnull, "Input");

            // The infinite tee splits the camera stream between the grabber branch and a second
            // branch for display and file output.
            IBaseFilter infTee = (IBaseFilter)(new InfTee());

            checkHR(pGraph.AddFilter(infTee, "infTee"),
                    "Add infTee");

            IPin infTeeIn = GetPin(infTee, "Input");
            IPin infTeeOut = GetPin(infTee, "~AVStream Preview");

            // ConnectDirect with the requested type stops the graph from inserting converters
            // between camera and tee.
            hr = pGraph.ConnectDirect(pCam, infTeeIn, type);

            checkHR(hr, "connect cam->up");

            hr = pGraph.Connect(infTeeOut, iSampGrab0);
            checkHR(hr, "connect up->smpgr");


            hr = pGraph.Connect(iSampGrab1, pinNull);
            checkHR(hr, "connect smpgr->null");

            IPin infTeeOut2 = GetPin(infTee, "TEE_OUTPUT_PIN_NAME");

            // The VMR9 is set to one stream and windowless mode before it is added to the graph,
            // while the clipping window is set from a Form this method creates and shows at 800 by
            // 600.
            IBaseFilter videoMixerRenderer = (IBaseFilter)new VideoMixingRenderer9();
            var mixingConfig = (IVMRFilterConfig9)videoMixerRenderer;
            hr = mixingConfig.SetNumberOfStreams(1);
            checkHR(hr, " Could not call SetNumberOfStreams");
            hr = mixingConfig.SetRenderingMode(VMR9Mode.Windowless);
            checkHR(hr, " Could not call SetRenderingMode");
            Form _pbxVideo = new Form() { Width = 800, Height = 600 };
            _pbxVideo.Show();
            var winConfig = (IVMRWindowlessControl9)videoMixerRenderer;
            hr = winConfig.SetVideoClippingWindow(_pbxVideo.Handle);
            checkHR(hr, " Could not call SetVideoClippingWindow");
            hr = winConfig.SetAspectRatioMode(VMR9AspectRatioMode.LetterBox);
            checkHR(hr, " Could not call SetAspectRatioMode");
            DsRect src = new DsRect();
            DsRect dst = new DsRect(0, 0, _pbxVideo.Width, _pbxVideo.Height);
            int kk, kl;
            // Fills the source rectangle's right and bottom with the native video size so the
            // whole frame is mapped onto the form; the aspect-ratio outputs are discarded.
            winConfig.GetNativeVideoSize(out src.right, out src.bottom, out kk, out kl);
            winConfig.SetVideoPosition(src, dst);
            hr = pGraph.AddFilter(videoMixerRenderer, "Video Mixing Renderer 9");
            checkHR(hr, "Could not add Mixing Renderer");

            IPin halll = GetPin(videoMixerRenderer, "VMR Input0");


            // The second tee output is connected into this decoder's pin named Capture, and the
            // decoder's "~CC Video" pin then feeds the VMR9 input.
            IBaseFilter avideo = (IBaseFilter)(new AVIDec());

            hr = pGraph.AddFilter(avideo, "Avi source");
            checkHR(hr, "Add Avi source");
            IPin vidPin = GetPin(avideo, "~CC Video");
            IPin capPin = GetPin(avideo, "Capture");

            hr = pGraph.Connect(infTeeOut2, capPin);
            checkHR(hr, "connect grabber->avi");

            hr = pGraph.Connect(vidPin, halll);
            checkHR(hr, "connect grabber->mixer");

            // Adds a file writer for saveFilename; its input pin is then connected from the VMR9
            // input pin found above.
            fileOutput = (IFileSinkFilter)(new FileWriter());
            pGraph.AddFilter(fileOutput as IBaseFilter, "File Writer");
            fileOutput.SetFileName(saveFilename, null);

            var fileWriterInput = DsFindPin.ByDirection((IBaseFilter)fileOutput, PinDirection.Input, 0);
            hr = pGraph.Connect(halll, fileWriterInput);
            checkHR(hr, "connect grabber->mixer");

            // Reads the size of the grabber's connected format.
            SaveSizeInfo(sampleGrabber as ISampleGrabber);
        }

        /// <summary>Set up the capture graph for each sepcific case</summary>
        /// <param name="videoCapture">The capture device to use</param>
        /// <param name="videoCompressDevice"></param>
        /// <param name="audioDevice"></param>
        /// <param name="audioCompressDevice"></param>
        /// <param name="type">Sample Grabber format type</param>
        /// <param name="iBpp"></param>
        /// <param name="saveFilename"></param>
        /// <param name="isRecording"></param>
        private void InitGraph4(DsDevice videoCapture, DsDevice videoCompressDevice, DsDevice audioDevice, DsDevice audioCompressDevice, AMMediaType type, short iBpp,
            bool isRecording, string saveFilename)
        {
            ISampleGrabber sampGrabber = null;
            IBaseFilter capFilter = null;
            IBaseFilter compressorFilter = null;
            IBaseFilter audioCompressorFilter = null;
            IBaseFilter audioFilter = null;
            IBaseFilter mux = null;

            IBaseFilter renderer = null;
            IFileSinkFilter fileOutput = null;

            m_FilterGraph = new FilterGraph() as IFilterGraph2;
            m_mediaCtrl = m_FilterGraph as IMediaControl;

            try
            {
                capGraph = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;
                int hr = capGraph.SetFiltergraph(m_FilterGraph);
                DsError.ThrowExceptionForHR(hr);

                // Add the video device
                hr = m_FilterGraph.AddSourceFilterForMoniker(videoCapture.Mon, null, "VIDEO_SOURCE_FILTER", out capFilter);
                DsError.ThrowExceptionForHR(hr);


                // A windowless VMR9 is built only when a target window handle was given; otherwise
                // renderer stays null and RenderStream below picks the default renderer.
                if ((VideoViewHandle != IntPtr.Zero))
                {
                    renderer = (IBaseFilter)new VideoMixingRenderer9();
                    var modeControl = (IVMRFilterConfig9)renderer;
                    checkHR(modeControl.SetNumberOfStreams(1), " Could not call SetNumberOfStreams");
                    checkHR(modeControl.SetRenderingMode(VMR9Mode.Windowless), " Could not call SetRenderingMode");

                    // Kept in a field so GetCurrentFrame can later take snapshots from the same
                    // renderer.
                    windowlessControl = (IVMRWindowlessControl9)renderer;

                    checkHR(windowlessControl.SetVideoClippingWindow((VideoViewHandle)), " Could not call SetVideoClippingWindow");
                    checkHR(windowlessControl.SetAspectRatioMode(VMR9AspectRatioMode.LetterBox), " Could not call SetAspectRatioMode");

                    DsRect src = new DsRect();
                    // Destination is DesiredWidth × DesiredHeight at the window's origin, 800 by
                    // 600 by default, and letterboxing keeps the aspect ratio inside it.
                    DsRect dst = new DsRect(0, 0, DesiredWidth, DesiredHeight);
                    windowlessControl.GetNativeVideoSize(out src.right, out src.bottom, out _, out _);
                    windowlessControl.SetVideoPosition(src, dst);

                    // Insert video mix renderer filter
                    var hr0 = m_FilterGraph.AddFilter(renderer, "Video Mixing Renderer 9");
                    checkHR(hr0, "Could not add Mixing Renderer");

                }
                // Insert sample grabber filter
                sampGrabber = (ISampleGrabber)new SampleGrabber();
                IBaseFilter grabberFilter = (IBaseFilter)sampGrabber;
                // Fixes the grabber to RGB24 and registers BufferCB; GetImage and the stride check
                // in BufferCB assume this 3-bytes-per-pixel layout.
                ConfigureSampleGrabber(sampGrabber);
                hr = m_FilterGraph.AddFilter(grabberFilter, "Sample Grabber");
                DsError.ThrowExceptionForHR(hr);

                // Finds IAMStreamConfig on the device's capture video pin through the builder and
                // applies the requested format before any stream is connected.
                SetConfigParms(capGraph, capFilter, type);

                if (videoCompressDevice != null)
                {
                    compressorFilter = CreateFilter(videoCompressDevice);
                    hr = m_FilterGraph.AddFilter(compressorFilter, "Video Compressor");
                    DsError.ThrowExceptionForHR(hr);
                }


                if (audioCompressDevice != null)
                {
                    audioCompressorFilter = CreateFilter(audioCompressDevice);
                    hr = m_FilterGraph.AddFilter(audioCompressorFilter, "Audio Compressor");
                    DsError.ThrowExceptionForHR(hr);
                }

                // For recording, SetOutputFileName creates an AVI mux, returned in mux, with a
                // file writer behind it.
                if (isRecording)
                {
                    // Add the filewriter
                    hr = capGraph.SetOutputFileName(MediaSubType.Avi, saveFilename, out mux, out fileOutput);
                    DsError.ThrowExceptionForHR(hr);
                }

                if (audioDevice != null)
                {
                    hr = m_FilterGraph.AddSourceFilterForMoniker(audioDevice.Mon, null, audioDevice.Name, out audioFilter);
                    DsError.ThrowExceptionForHR(hr);
                }

                // Render the preview 
                hr = capGraph.RenderStream(PinCategory.Preview, MediaType.Video, capFilter, grabberFilter, renderer);


                DsError.ThrowExceptionForHR(hr);

                if (audioDevice != null)
                {
                    // Audio preview goes to whatever renderer the builder picks, because the sink
                    // is null.
                    hr = capGraph.RenderStream(PinCategory.Preview, MediaType.Audio, audioFilter, null, null);
                    DsError.ThrowExceptionForHR(hr);
                }

                // Render the writer
                if (isRecording)
                {
                    if (audioDevice != null)
                    {
                        hr = capGraph.RenderStream(PinCategory.Capture, MediaType.Audio, audioFilter, audioCompressorFilter, mux);
                        DsError.ThrowExceptionForHR(hr);

                    }

                    // Capture video passes through the optional compressor (null means none) into
                    // the AVI mux.
                    hr = capGraph.RenderStream(PinCategory.Capture, MediaType.Video, capFilter, compressorFilter, mux);
                    DsError.ThrowExceptionForHR(hr);
                }

                // Reads the connected format so BufferCB and GetImage know the frame size.
                SaveSizeInfo(sampGrabber);
            }
            finally
            {
                // IsComObject makes sure ReleaseComObject is given only runtime-callable wrappers.
                if (capFilter != null && Marshal.IsComObject(capFilter))
                {
                    Marshal.ReleaseComObject(capFilter);
                    capFilter = null;
                }
                if (sampGrabber != null && Marshal.IsComObject(sampGrabber))
                {
                    Marshal.ReleaseComObject(sampGrabber);
                    sampGrabber = null;
                }
                if (capGraph != null && Marshal.IsComObject(capGraph))
                {
                    Marshal.ReleaseComObject(capGraph);
                    capGraph = null;
                }
                if (compressorFilter != null && Marshal.IsComObject(compressorFilter))
                {
                    Marshal.ReleaseComObject(compressorFilter);
                    compressorFilter = null;
                }
                if (audioCompressorFilter != null && Marshal.IsComObject(audioCompressorFilter))
                {
                    Marshal.ReleaseComObject(audioCompressorFilter);
                    audioCompressorFilter = null;
                }
            }
        }

        /// <summary>Set up the capture graph for each sepcific case</summary>
        /// <param name="videoCapture">The capture device to use</param>
        /// <param name="videoCompressDevice"></param>
        /// <param name="audioDevice"></param>
        /// <param name="audioCompressDevice"></param>
        /// <param name="type">Sample Grabber format type</param>
        /// <param name="iBpp"></param>
        /// <param name="saveFilename"></param>
        /// <param name="isRecording"></param>
        private void InitGraph5(DsDevice videoCapture, DsDevice videoCompressDevice, DsDevice audioDevice, DsDevice audioCompressDevice, AMMediaType type, short iBpp,
            bool isRecording, string saveFilename)
        {
            IBaseFilter capFilter = null;
            IBaseFilter audFilter = null;

            IBaseFilter wmAsfWriter = null;
            IFileSinkFilter fileWriterFilter = null;

            // Builds and runs its own local graph: ASF file output, VMR9 preview, and a temporary
            // grabber and default renderer used only to measure the stream size.
            IFilterGraph2 m_FilterGraph2 = new FilterGraph() as IFilterGraph2;
            ICaptureGraphBuilder2 m_CaptureGraphBuilder2 = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;

            checkHR(m_CaptureGraphBuilder2.SetFiltergraph(m_FilterGraph2), "");

            // Add the video source
            checkHR(m_FilterGraph2.AddSourceFilterForMoniker(videoCapture.Mon, null, "VIDEO_SOURCE_FILTER", out capFilter), "");

            // Create the Sink and File Writer Filters using the appropriate media container
            checkHR(m_CaptureGraphBuilder2.SetOutputFileName(MediaSubType.Asf, @"C:\APPS\ASX\video.wmv", out wmAsfWriter, out fileWriterFilter), "");

            // Add the audio source     
            checkHR(m_FilterGraph2.AddSourceFilterForMoniker(audioDevice.Mon, null, audioDevice.Name, out audFilter), "");

            // Connect audio to file
            checkHR(m_CaptureGraphBuilder2.RenderStream(PinCategory.Capture, MediaType.Audio, capFilter, null, wmAsfWriter), "");

            //add display filter
            IBaseFilter videoMixerFilter = new VideoMixingRenderer9() as IBaseFilter;
            // The VMR9 is added, then set to windowless mode with one stream, clipped to
            // VideoViewHandle with no aspect-ratio correction.
            checkHR(m_FilterGraph2.AddFilter(videoMixerFilter, "Video Display Filter"), "");

            //configure display filter
            IVMRFilterConfig9 renderFilter = (IVMRFilterConfig9)videoMixerFilter;
            renderFilter.SetRenderingMode(VMR9Mode.Windowless);
            renderFilter.SetNumberOfStreams(1);

            IVMRWindowlessControl9 windowControl = (IVMRWindowlessControl9)videoMixerFilter;
            windowControl.SetVideoClippingWindow(VideoViewHandle);
            windowControl.SetAspectRatioMode(VMR9AspectRatioMode.None);


            DsRect src = new DsRect();
            DsRect dst = new DsRect(0, 0, DesiredWidth, DesiredHeight);
            int w, h;
            // Maps the native video size onto a DesiredWidth × DesiredHeight rectangle; w and h
            // receive the aspect ratio and are not used.
            windowControl.GetNativeVideoSize(out src.right, out src.bottom, out w, out h);
            windowControl.SetVideoPosition(src, dst);

            // Add a sample grabber to read the size of the video stream
            ISampleGrabber sampleGrabberDisplay = new SampleGrabber() as ISampleGrabber;
            IBaseFilter sampleGrabberBaseDisplay = sampleGrabberDisplay as IBaseFilter;
            // Fixes the grabber to RGB24 so the measured format is the one BufferCB will receive.
            ConfigureSampleGrabber(sampleGrabberDisplay);

            //get pins needed to render stream
            IPin capInDisplay = DsFindPin.ByDirection(capFilter, PinDirection.Output, 0);
            IPin grabberInDisplay = DsFindPin.ByDirection(sampleGrabberBaseDisplay, PinDirection.Input, 0);
            IPin grabberOutDisplay = DsFindPin.ByDirection(sampleGrabberBaseDisplay, PinDirection.Output, 0);

            // Add the sample grabber filter
            checkHR(m_FilterGraph2.AddFilter(sampleGrabberBaseDisplay, "Sample Grabber"), "");

            // Connect the capture filter to the sample grabber
            checkHR(m_FilterGraph2.Connect(capInDisplay, grabberInDisplay), "");

            // A temporary renderer lets the grabber's output be connected, so the connected media
            // type exists when SaveSizeInfo reads it.
            IBaseFilter defaultRender = (IBaseFilter)new VideoRendererDefault();

            // Add the stand alone renderer filter
            checkHR(m_FilterGraph2.AddFilter(defaultRender, "Video Renderer"), "");

            IPin pinRendererIn = DsFindPin.ByDirection(defaultRender, PinDirection.Input, 0);

            // Connect the sample grabber to the renderer
            checkHR(m_FilterGraph2.Connect(grabberOutDisplay, pinRendererIn), "");

            //set latest image data
            SaveSizeInfo(sampleGrabberDisplay);

            // remove the temporary connections
            checkHR(m_FilterGraph2.RemoveFilter(sampleGrabberBaseDisplay), "");
            // The temporary grabber and renderer are removed and the pins disconnected, so the
            // builder can route the streams below freely.
            checkHR(m_FilterGraph2.Disconnect(capInDisplay), "");
            checkHR(m_FilterGraph2.RemoveFilter(defaultRender), "");
            checkHR(m_FilterGraph2.Disconnect(pinRendererIn), "");

            // The capture filter and grabber are added to the graph again here.
            checkHR(m_FilterGraph2.AddFilter(capFilter, "Video Display Filter"), "");
            checkHR(m_FilterGraph2.AddFilter(sampleGrabberBaseDisplay, "Sample Grabber"), "");

            // render the preview to the display filter
            checkHR(m_CaptureGraphBuilder2.RenderStream(PinCategory.Preview, MediaType.Video, capFilter, null, videoMixerFilter), "");

            // render the capture to the file
            checkHR(m_CaptureGraphBuilder2.RenderStream(PinCategory.Capture, MediaType.Video, capFilter, null, wmAsfWriter), "");
            // Unlike the other builders, this one starts the graph itself and sets m_mediaCtrl but
            // not m_FilterGraph.
            m_mediaCtrl = m_FilterGraph2 as IMediaControl;
            m_mediaCtrl.Run();
        }


        /// <summary>If HR has a bad value, throw an error.</summary>
        /// <param name="hr">Result code</param>
        /// <param name="msg">Message to display if there is an error</param>
        private static void checkHR(int hr, string msg)
        {
            // Writes msg to the console and rethrows when hr is a failure code; success codes pass
            // through silently.
            try
            {
                DsError.ThrowExceptionForHR(hr);
            }
            catch (Exception ex)
            {
                Console.WriteLine(msg);
                throw ex;
            }
        }

        private static IPin GetPin(IBaseFilter filter, string name)
        {
            // Looks a pin up by its exact name; returns null when the filter has no such pin.
            return DsFindPin.ByName(filter, name);
        }

        /// <summary>
        /// Returns the camera's Capture-category output pin. When the device has neither a Still
        /// nor a Preview pin, a Smart Tee is fed from that pin and the caller's capFilter is
        /// released and replaced with the tee.
        /// </summary>
        private IPin TryGetPinCaptureOut(ref IBaseFilter capFilter)
        {
            IPin pCaptureOut = null;
            // Retrieve the Output Pin of WebCAM which is commonley called Capture, Video or Preview
            var pOutRaw = DsFindPin.ByCategory(capFilter, PinCategory.Still, 0);
            // pOutRaw is used to decide whether the tee is needed; the pin returned is always the
            // Capture-category one.
            if (pOutRaw == null)
            {
                pOutRaw = DsFindPin.ByCategory(capFilter, PinCategory.Preview, 0);
            }

            if (pOutRaw == null)
            {
                // if we didn't find it, add a smart tee
                IPin pTestRaw = null;
                IPin pTest = null;
                var smartTee = new SmartTee() as IBaseFilter;

                try
                {
                    // The tee is added to m_FilterGraph, so that field must already hold the graph
                    // the camera filter is in.
                    DsError.ThrowExceptionForHR(m_FilterGraph.AddFilter(smartTee, "Smart Tee"));

                    pTestRaw = DsFindPin.ByCategory(capFilter, PinCategory.Capture, 0);
                    pTest = DsFindPin.ByDirection(smartTee, PinDirection.Input, 0);
                    DsError.ThrowExceptionForHR(m_FilterGraph.Connect(pTestRaw, pTest));

                    pOutRaw = DsFindPin.ByName(smartTee, "Preview");
                    pCaptureOut = pTestRaw;
                    // The caller's reference to the camera filter is released because the graph
                    // keeps the camera alive; from here on the caller works with the tee.
                    Marshal.ReleaseComObject(capFilter);
                    capFilter = smartTee;
                }
                finally
                {
                    // Releases the tee input pin unless it is the same reference as the pin being
                    // returned.
                    if (pTestRaw != pTest)
                    {
                        Marshal.ReleaseComObject(pTest);
                    }
                }
            }
            else
            {
                // When a Still or Preview pin exists the Capture pin is looked up directly, and it
                // may be null on devices without one.
                pCaptureOut = DsFindPin.ByCategory(capFilter, PinCategory.Capture, 0);
            }

            return pCaptureOut;
        }

        private void CloseGraph()
        {
            // Releases the graph wrapper; the filters inside go with the graph once nothing else
            // references them.
            if (m_FilterGraph != null && Marshal.IsComObject(m_FilterGraph))
            {
                Marshal.ReleaseComObject(m_FilterGraph);
                m_FilterGraph = null;
            }
        }

        /// <summary>
        /// Binds the first device in the category whose friendly name compares equal to
        /// friendlyname; returns null when none matches.
        /// </summary>
        private IBaseFilter CreateFilter(Guid category, string friendlyname)
        {
            object source = null;
            var iid = typeof(IBaseFilter).GUID;
            foreach (var device in DsDevice.GetDevicesOfCat(category))
            {
                if (device.Name.CompareTo(friendlyname) == 0)
                {
                    device.Mon.BindToObject(null, null, ref iid, out source);
                    break;
                }
            }

            return (IBaseFilter)source;
        }

        /// <summary>
        /// Binds the device moniker to an IBaseFilter. On failure any partly obtained object is
        /// released and null is returned, so callers must check for null.
        /// </summary>
        private IBaseFilter CreateFilter(DsDevice device)
        {
            object source = null;
            try
            {
                var iid = typeof(IBaseFilter).GUID;
                device.Mon.BindToObject(null, null, ref iid, out source);
                return (IBaseFilter)source;
            }
            catch (Exception)
            {
                if (source != null)
                {
                    Marshal.ReleaseComObject(source);
                }
                return null;
            }
        }

        /// <summary>
        /// Throws when the pin is null or has no IAMStreamConfig, since casting null with "as" also
        /// yields null.
        /// </summary>
        private void SetConfigParms(IPin pStill, AMMediaType media, short iBpp)
        {
            var videoStreamConfig = pStill as IAMStreamConfig;
            if (videoStreamConfig == null)
            {
                throw new Exception("Failed to get IAMStreamConfig");
            }

            var infoHeader = new VideoInfoHeader();
            // Reads the VideoInfoHeader at media.formatPtr, so the type must carry a VideoInfo
            // format block.
            Marshal.PtrToStructure(media.formatPtr, infoHeader);

            // The format is applied only if width + height + bpp is above zero; for example 640 +
            // 480 + 24 = 1144 applies it, while an all-zero request leaves the device on its
            // current format.
            if (infoHeader.BmiHeader.Width + infoHeader.BmiHeader.Height + iBpp > 0)
            {
                DsError.ThrowExceptionForHR(videoStreamConfig.SetFormat(media));
            }
        }

        private void SetConfigParms(ICaptureGraphBuilder2 capGraph, IBaseFilter capFilter, AMMediaType media)
        {
            // The builder finds IAMStreamConfig on the capture video pin, searching downstream of
            // capFilter if needed.
            var hr = capGraph.FindInterface(PinCategory.Capture, MediaType.Video, capFilter, typeof(IAMStreamConfig).GUID, out object o);
            var videoStreamConfig = o as IAMStreamConfig;
            if (videoStreamConfig == null)
            {
                throw new Exception("Failed to get IAMStreamConfig");
            }

            try
            {
                // An exception from SetFormat is ignored, leaving hr at FindInterface's result;
                // otherwise SetFormat's own result is checked below.
                hr = videoStreamConfig.SetFormat(media);
            }
            catch
            {
                // ignored
            }

            DsError.ThrowExceptionForHR(hr);
        }

        private void SetConfigSampleGrabber(ISampleGrabber sampGrabber, AMMediaType media)
        {
            // The grabber accepts only connections that match this type; mode 1 in SetCallback
            // selects BufferCB rather than SampleCB.
            DsError.ThrowExceptionForHR(sampGrabber.SetMediaType(media));
            DsError.ThrowExceptionForHR(sampGrabber.SetCallback(this, 1));
        }

        private void ConfigureSampleGrabber(ISampleGrabber sampGrabber)
        {
            // Only the major type, subtype and format type are set, with no format block, so any
            // RGB24 frame size is accepted.
            AMMediaType mediaType = new AMMediaType();
            mediaType.majorType = MediaType.Video;
            mediaType.subType = MediaSubType.RGB24;
            mediaType.formatType = FormatType.VideoInfo;
            // No internal buffering and continuous mode: every sample goes to BufferCB and the
            // graph keeps running after the first one.
            sampGrabber.SetBufferSamples(false);
            sampGrabber.SetOneShot(false);
            DsError.ThrowExceptionForHR(sampGrabber.SetMediaType(mediaType));

            // Free the format block
            DsUtils.FreeAMMediaType(mediaType);
            mediaType = null;

            DsError.ThrowExceptionForHR(sampGrabber.SetCallback(this, 1));
        }

        /// <summary>
        /// Reads the grabber's connected format into the size fields and allocates savedArray. Any
        /// failure is swallowed, which leaves the fields as they were (zero before the first
        /// success).
        /// </summary>
        private void SaveSizeInfo(ISampleGrabber sampGrabber)
        {
            if (sampGrabber != null)
            {
                try
                {
                    var mediaType = new AMMediaType();
                    DsError.ThrowExceptionForHR(sampGrabber.GetConnectedMediaType(mediaType));
                    // Only VideoInfo formats with a format block are understood; anything else
                    // throws into the catch below.
                    if ((mediaType.formatType != FormatType.VideoInfo) || (mediaType.formatPtr == IntPtr.Zero))
                    {
                        throw new NotSupportedException("Unknown Grabber Media Format");
                    }
                    var videoInfoHeader = (VideoInfoHeader)Marshal.PtrToStructure(mediaType.formatPtr, typeof(VideoInfoHeader));
                    _videoWidth = videoInfoHeader.BmiHeader.Width;
                    _videoHeight = videoInfoHeader.BmiHeader.Height;
                    // Stride assumes unpadded rows: 640 wide at 24 bits gives 640 × 3 = 1920
                    // bytes.
                    _stride = _videoWidth * (videoInfoHeader.BmiHeader.BitCount / 8);
                    _imageSize = videoInfoHeader.BmiHeader.ImageSize;
                    _fpsAvgDelay = videoInfoHeader.AvgTimePerFrame / 10000;
                    savedArray = new byte[videoInfoHeader.BmiHeader.ImageSize];
                    DsUtils.FreeAMMediaType(mediaType);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// mStride holds the height here. Width must be a multiple of 4 and both sizes must lie
        /// between 32 and 4096, otherwise null is returned.
        /// </summary>
        private Bitmap GetImage(byte[] savedArray, int width, int height, int desiredWidth, int desiredHeight)
        {
            int mWidth = width;
            int mStride = height;
            // A width that is a multiple of 4 makes width × 3 a multiple of 4 as well, which
            // matches GDI+'s 4-byte row alignment for the unpadded RGB24 rows in the buffer.
            if (((mWidth & 0x03) != 0) || (mWidth < 32) || (mWidth > 4096) || (mStride < 32) || (mStride > 4096))
            {
                return null;
            }

            int bppX = (mWidth * 3);
            // create new bitmap
            var gch = GCHandle.Alloc(savedArray, GCHandleType.Pinned);
            long ptr = gch.AddrOfPinnedObject().ToInt64();
            // Points at the last row and the negative stride below walks upward, turning the
            // bottom-up DIB upright; for 640×480 the offset is 479 × 1920 = 919680.
            ptr += ((mStride - 1) * bppX);
            Bitmap mMap;
            using (var pinnedMap = new Bitmap(mWidth, mStride, -bppX, PixelFormat.Format24bppRgb, new IntPtr(ptr)))
            {
                // Copying into a new Bitmap detaches the image from the pinned array, so the pin
                // can be freed right after.
                mMap = new Bitmap(pinnedMap);
            }
            gch.Free();

            return mMap;
        }

        /// <summary>
        /// Get image data
        /// </summary>
        /// <returns></returns>
        private Image GetBitMap()
        {
            // Requests exactly one frame. Reset must come before clearing m_bGotOne: in the other
            // order a frame stored in between would have its signal wiped, and the wait would time
            // out.
            try
            {
                // do one picture at a time
                m_PictureReady.Reset();
                m_bGotOne = false;
                // Waits up to 5 seconds. _image is returned whether or not the wait succeeded, so
                // a timeout yields the previous frame or null.
                m_PictureReady.WaitOne(5000,false);
                return _image;
            }
            catch
            {
                // ignored
            }

            return null;
        }

        /// <summary>
        /// Wraps tightly packed RGB24 bytes in a WPF BitmapSource at 96 DPI with a stride of width
        /// × 3.
        /// </summary>
        private BitmapSource BytesToBitmapSource(byte[] pixels, int width, int height)
        {
            int pixelSize = 3;
            return BitmapSource.Create(width,
                         height,
                         96d,
                         96d,
                         System.Windows.Media.PixelFormats.Rgb24,
                         null,
                         pixels,
                         width * pixelSize);
        }

        #region ISampleGrabberCB Members

        /// <summary>This method used to capture a sampleGrabber callback when an individual sample
        /// is available.  Not used; BufferCB is used instead.</summary>
        /// <param name="SampleTime">Starting time of the sample, in seconds</param>
        /// <param name="pSample">Pointer to the IMediaSample interface of the sample</param>
        /// <returns></returns>
        int ISampleGrabberCB.SampleCB(double SampleTime, IMediaSample pSample)
        {
            // Returns S_OK without reading the sample; the grabbers here are registered in buffer
            // mode.
            return 0;
        }

        /// <summary>This method used to capture a sampleGrabber callback when an individual sample
        /// is available.  Note that the image may be upside-down as windows uses upside down bitmaps.</summary>
        /// <param name="sampleTime">Starting time of the sample, in seconds</param>
        /// <param name="pBuffer">Pointer to a buffer that contains the sample data</param>
        /// <param name="bufferLen">Length of the buffer pointed to by pBuffer, in bytes</param>
        /// <returns></returns>
        int ISampleGrabberCB.BufferCB(double sampleTime, IntPtr pBuffer, int bufferLen)
        {
            // Runs on the graph's streaming thread. A frame is taken only when GetBitMap has asked
            // for one and the graph is running.
            if (!m_bGotOne && m_bRunning)
            {
                // Check the buffer length is a sane size
                
                if (bufferLen <= _stride * _videoHeight)
                {
                   Marshal.Copy(pBuffer, savedArray, 0, bufferLen);
                   _image = GetImage(savedArray, _videoWidth, _videoHeight, DesiredWidth, DesiredHeight);
				   // The flag is set before the event, so once GetBitMap wakes, later samples are
				   // already being dropped.
				   m_bGotOne = true;
				   m_PictureReady.Set();
                }
                else
                {
                    // Buffer is bigger than we thought... we might be outputting
                    // yuv format.. (implementation problem on our part..)
                    throw new Exception("Image buffer was too big.  Unsupported video output format?");
                }
            }
            else
            {
                // Wraps back to 0 before incrementing, so the counter never overflows and restarts
                // at 1.
                if (m_Dropped >= Int32.MaxValue)
                {
                    m_Dropped = 0;
                }

                m_Dropped++;
                Console.WriteLine(string.Format("Frame dropped. ({0})", m_Dropped));
            }

            return 0;
        }

		/// <summary>
		/// Wraps the pointer without copying and flips rows vertically, so the memory at data must
		/// stay valid for the whole life of the returned bitmap.
		/// </summary>
		private Image Decode(IntPtr data)
		{
			var bitmap = new Bitmap(_videoWidth, _videoHeight, _stride, PixelFormat.Format24bppRgb, data);
			bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
			return bitmap;
		}
		#endregion
	}
}
