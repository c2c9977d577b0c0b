/*
 * Carries the settings of one queued web request, namely URL, method, cookie, post data, content
 * type, keep-alive and response encoding, plus a cancellation source, the resulting Response and
 * an event to signal the waiter.
 */
using System.Text;
using System.Threading;

namespace PrireRa.IndustryToolDesktop.Managers
{
    public class RequetQueueItem
    {
        public string URL { get; set; }

        public string Method { get; set; }

        public Encoding ResponseEncode { get; set; }

        public string Cookie { get; set; }

        public string PostData { get; set; }

        public string ContentType { get; set; }

        public bool IsKeepAlive { get; set; }

        public CancellationTokenSource Cts { get; set; }

        public Response Respose { get; set; }

        public ManualResetEventSlim ResetEvent { get; set; }
    }
}
