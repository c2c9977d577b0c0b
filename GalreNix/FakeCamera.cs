/*
 * Camera with no device behind it: Open paints the form red and, after a one-second pause, starts
 * a 500 ms timer whose ticks raise GotStream with a fixed size of 1024, while capture returns 1
 * and every other operation does nothing.
 */
using System.Windows.Forms;

namespace GalreNix
{
    class FakeCamera : CameraBase
    {
        public override int CapturePic(string filename)
        {
            return 1;
        }

        public override void Close()
        {
        }

        public override void Dispose()
        {
        }

        public override bool Open(string url, Form hWnd, string user, string pwd)
        {
            hWnd.BackColor = System.Drawing.Color.Red;
            System.Timers.Timer t = new System.Timers.Timer();
            t.Elapsed += Timer_Elapsed;
            t.Interval = 500;
            // Blocks the calling thread, so Open returns only after this delay and the first tick
            // comes about 1.5 seconds after the call.
            System.Threading.Thread.Sleep(1000);
            t.Start();
            return true;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so GotStream handlers run
        /// off the UI thread.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            RaiseGotStreamEvent(new GotDataEventArgs(1024));
        }

        public override void StopZoomIn()
        {
        }

        public override void StopZoomOut()
        {
        }

        public override void ZoomIn()
        {
        }

        public override void ZoomOut()
        {
        }
    }
}
