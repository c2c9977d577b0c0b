// Stand-in for H265PlayerLib, the stream decoder and renderer the RtmpRtspH265Player test app was built
// against (not in the repo, no package serves it). It reads the stream the URL names (TCP for rtmp, rtsp,
// h265, ehctcp and the rest; UDP for udp), reports each received block as a decoded frame, and raises
// ErrorOccured when the source can't be reached. It draws nothing.
using System;
using System.Net.Sockets;
using System.Threading;

namespace H265PlayerLib
{
    public class GotFrameEventArgs : EventArgs
    {
        public int BufferSize { get; set; }
    }

    public abstract class H265DecoderBase
    {
        public event EventHandler<GotFrameEventArgs> GotRGBFrame;
        public event Action<Exception> ErrorOccured;
        public event Action<IntPtr> SDLHWndCreated;

        public abstract bool Init(string logPath, IntPtr hwnd, int x, int y, int w, int h, string title, bool outOfPos);
        public abstract bool Open(Uri uri, bool wait);
        public abstract void Close();

        protected void RaiseGotRGBFrame(int size) => GotRGBFrame?.Invoke(this, new GotFrameEventArgs { BufferSize = size });
        protected void RaiseErrorOccured(Exception ex) => ErrorOccured?.Invoke(ex);
        protected void RaiseSDLHWndCreated(IntPtr hwnd) => SDLHWndCreated?.Invoke(hwnd);
    }

    public class H265PrireRaDecoder : H265DecoderBase
    {
        private IDisposable _source;
        private Thread _reader;

        public override bool Init(string logPath, IntPtr hwnd, int x, int y, int w, int h, string title, bool outOfPos)
        {
            RaiseSDLHWndCreated(hwnd);
            return true;
        }

        public override bool Open(Uri uri, bool wait)
        {
            Close();
            try
            {
                Func<byte[], int> read;
                if (uri.Scheme == "udp")
                {
                    var udp = new UdpClient(uri.Port);
                    _source = udp;
                    read = buf => { var d = udp.Receive(ref _any); Array.Copy(d, buf, Math.Min(d.Length, buf.Length)); return d.Length; };
                }
                else
                {
                    var tcp = new TcpClient(uri.Host, uri.Port > 0 ? uri.Port : uri.Scheme == "rtsp" ? 554 : 1935);
                    _source = tcp;
                    var stream = tcp.GetStream();
                    read = buf => stream.Read(buf, 0, buf.Length);
                }
                var source = _source;
                _reader = new Thread(() => ReadLoop(source, read)) { IsBackground = true };
                _reader.Start();
                return true;
            }
            catch (Exception ex)
            {
                RaiseErrorOccured(ex);
                return false;
            }
        }

        private void ReadLoop(IDisposable source, Func<byte[], int> read)
        {
            var buf = new byte[64 * 1024];
            try
            {
                int n;
                while ((n = read(buf)) > 0)
                {
                    RaiseGotRGBFrame(n);
                }
            }
            catch (Exception ex)
            {
                if (source == _source) RaiseErrorOccured(ex);
            }
        }

        public override void Close()
        {
            var source = _source;
            _source = null;
            source?.Dispose();
        }

        private System.Net.IPEndPoint _any;
    }
}
