/*
 * Defines the camera contract that FakeCamera and RealCamera implement: open a stream into a
 * window with credentials, close it, drive zoom, capture a still, and report each received chunk
 * through GotStream.
 */
using System;
using System.Windows.Forms;

namespace GalreNix
{
    using System;

    /// <summary>
    /// Carries only the byte count of a received chunk, not the data itself.
    /// </summary>
    public class GotDataEventArgs : EventArgs
    {
        public UInt32 BufferSize { get; protected set; }

        public GotDataEventArgs(UInt32 bufferSize)
        {
            this.BufferSize = bufferSize;
        }
    }

    public abstract class CameraBase
    {
        public const string HEADER = "ehc://";

        public abstract void Dispose();
        public abstract bool Open(string url, Form hWnd, string user, string pwd);
        public abstract void Close();

        public abstract void ZoomIn();
        public abstract void ZoomOut();
        public abstract void StopZoomIn();
        public abstract void StopZoomOut();

        public abstract int CapturePic(string filename);
        public event System.EventHandler<GotDataEventArgs> GotStream;
        /// <summary>
        /// Subclasses raise GotStream through this, since C# lets only the declaring class invoke
        /// an event; with no handler attached it does nothing.
        /// </summary>
        protected void RaiseGotStreamEvent(GotDataEventArgs e)
        {
            GotStream?.Invoke(this, e);
        }
    }
}
