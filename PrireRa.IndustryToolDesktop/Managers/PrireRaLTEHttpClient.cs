/*
 * Sends hand-built HTTP/1.1 requests over one shared TcpClient and runs them one at a time through
 * a queue. RequestAsync wraps each call in a queue item and waits on its ManualResetEventSlim
 * until either the background loop started by Init fills in Respose or the item's timeout cancels
 * the wait. The loop dequeues one item at a time, runs RequestAsyncInner on the shared connection
 * and then signals the item, so requests never overlap on the socket. RequestAsyncInner connects
 * on demand, writes the request, reads until IsResponseComplete is satisfied, and parses the
 * status line, headers and body into a Response. Init must run before any request is served, and
 * Dispose closes the socket and stops the loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/*
 * 1、收发逻辑：客户端先发，服务端收到请求后返回，客户端异步接收并解析；
 * 2、服务端监听客户端连接，收到客户端请求后作回应，然后关闭客户端的连接对象；
 * 3、由于TCP是安全、可靠、流式协议，通信双方需要间接的约定数据包的边界，如：
 *    1）一次收发一个有完整结构、完整语义和具有时间先后的完整报文
 *    2）标识Header和Body（如：一个HTTP中的GET、POST等）；
 *    3）对Header进行定长处理（如：Msdn的HelloWorld示例中始终发送8个字节的数据）
 *    4）通过约定特殊的分隔符（需要约定此关键字不会在数据本身中出现）；
 *    当然，约定是通信双方的事，此应用为非常简单的应用。
 * */
namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// LTE Http客户端
    /// </summary>
    internal class PrireRaLTEHttpClient
    {
        public const string METHOD_GET = "GET";
        public const string METHOD_POST = "POST";

        /// <summary>
        /// Three states: false means not connected, null means ConnectAsync is in progress, and
        /// true means connected. RequestAsyncInner only connects from false and only sends when
        /// true, so a call made while a connect is pending returns null.
        /// </summary>
        private bool? isConnected = false;
        /// <summary>
        /// Raised with the stream once per established connection; bFirstConnected is reset after a
        /// reset or aborted connection, so a reconnect raises it again.
        /// </summary>
        public event Action<NetworkStream> ConnectionBuilt;
        private bool bFirstConnected = true;
        private readonly TcpClient _tcpClient;
        private CancellationTokenSource _queueCts;
        /// <summary>
        /// RequestAsync enqueues and the loop dequeues; both access the queue only under a lock on
        /// the queue itself.
        /// </summary>
        private readonly Queue<RequetQueueItem> _queue = new Queue<RequetQueueItem>();

        public PrireRaLTEHttpClient()
        {
            // ReceiveTimeout bounds each blocking stream.Read in RequestAsyncInner, so a silent
            // server ends the read with an IOException after 2 s instead of stalling the queue
            // loop.
            _tcpClient = new TcpClient
            {
                ReceiveTimeout = 2000,
                SendTimeout = 1000
            };
        }

        public void Init()
        {
            // Until this runs nothing dequeues items, so every RequestAsync waits out its timeout
            // and returns null.
            _queueCts = new CancellationTokenSource();
            StartQueueLoop(_queueCts.Token);
        }

        public void Dispose()
        {
            // The loop only notices the cancellation at its next 400 ms delay or loop check.
            _tcpClient.Close();
            _queueCts?.Cancel();
            isConnected = false;
        }

        public async Task<Response> RequestAsync(string url, string type, Encoding responseEncode, string cookie = null,
            string postData = null, string contentType = null, bool isKeepAlive = true, int millSecTimeout = 5000)
        {
            RequetQueueItem item = new RequetQueueItem
            {
                URL = url,
                Method = type,
                ResponseEncode = responseEncode,
                Cookie = cookie,
                PostData = postData,
                ContentType = contentType,
                IsKeepAlive = isKeepAlive,
                ResetEvent = new ManualResetEventSlim(false),
            };
            // Number of attempts. With 1 the loop body runs once, so a timed-out or failed request
            // returns null without being queued again.
            int doCount = 1;
            while (true)
            {
                // Each attempt resets the event and gets a fresh timeout source, so it starts
                // unsignalled with a full millSecTimeout.
                item.ResetEvent.Reset();
                item.Cts = new CancellationTokenSource(millSecTimeout);
                lock (_queue)
                {
                    _queue.Enqueue(item);
                }
                try
                {
                    await Task.Run(() =>
                    {
                        // Blocks a pool thread until the loop calls Set or the timeout fires; the
                        // timeout throws OperationCanceledException, which is caught below and
                        // leaves Respose null.
                        item.ResetEvent.Wait(item.Cts.Token);
                    });
                    // Respose can still be null after Set when RequestAsyncInner failed.
                    if (item.Respose != null)
                    {
                        break;
                    }
                }
                catch (OperationCanceledException)
                {

                }                
                if (--doCount <= 0)
                {
                    break;
                }
            }
            return item.Respose;
        }

        private void StartQueueLoop(CancellationToken token)
        {
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    RequetQueueItem runningItem = null;
                    lock (_queue)
                    {
                        if (_queue.Count > 0)
                        {
                            RequetQueueItem item = _queue.Dequeue();
                            if (item != null)
                            {
                                runningItem = item;
                            }
                        }
                    }
                    // Items whose timeout has already fired are dropped without sending, since
                    // their caller has stopped waiting.
                    if (runningItem != null && !runningItem.Cts.IsCancellationRequested)
                    {
                        var item = runningItem;
                        var response = await RequestAsyncInner(runningItem.URL,
                            runningItem.Method,
                            runningItem.ResponseEncode,
                            runningItem.Cookie,
                            runningItem.PostData,
                            runningItem.ContentType,
                            runningItem.IsKeepAlive);
                        // Respose is assigned before Set, so the released caller sees it.
                        item.Respose = response;
                        item = null;
                        runningItem.ResetEvent?.Set();
                    }
                    try
                    {
                        // The queue is polled every 400 ms, so a request can wait up to that long
                        // before it is sent; cancellation from Dispose ends the loop here.
                        await Task.Delay(400, token);
                    }
                    catch (TaskCanceledException) { break; }
                    runningItem = null;
                }
            });
        }

        private async Task<Response> RequestAsyncInner(string url, string type, Encoding responseEncode, string cookie = null,
            string postData = null, string contentType = null, bool isKeepAlive = true)
        {
            #region 数据结构定义

            NetworkStream stream = null;
            try
            {
                Uri uri = new Uri(url);
                if (isConnected == false)
                {
                    isConnected = null;
                    await _tcpClient.ConnectAsync(uri.Host, uri.Port);
                    isConnected = true;
                }
                if (isConnected == true)
                {
                    stream = _tcpClient.GetStream();
                    // The handler runs once per connection, and the 20 ms pause follows it before
                    // the first request is written.
                    if (ConnectionBuilt != null && bFirstConnected)
                    {
                        ConnectionBuilt(stream);
                        bFirstConnected = false;
                        await Task.Delay(20);
                    }

                    StringBuilder requestHeaderStr = new StringBuilder();
                    requestHeaderStr.Append(type + " " + uri.PathAndQuery + " HTTP/1.1\r\n");
                    if (!string.IsNullOrEmpty(cookie))
                    {
                        requestHeaderStr.Append("Cookie:" + cookie + "\r\n");
                    }
                    requestHeaderStr.Append("User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0; Data-Bind)\r\n");
                    requestHeaderStr.Append("Host: " + uri.Host + "\r\n");
                    // Content-Type, Content-Length and Connection are sent only for POST; a GET
                    // carries the request line, an optional Cookie, User-Agent and Host.
                    if (type == "POST")
                    {
                        if (!string.IsNullOrEmpty(contentType))
                        {
                            requestHeaderStr.Append("Content-Type: " + contentType + "\r\n");
                        }
                        if (!string.IsNullOrEmpty(postData))
                        {
                            // The length is counted in UTF-8 bytes to match how the body is
                            // encoded below; for "é" it is 2, not 1.
                            requestHeaderStr.Append(string.Format("Content-Length: {0}\r\n", Encoding.UTF8.GetByteCount(postData)));
                        }
                        requestHeaderStr.Append("Connection: " + (isKeepAlive ? "Keep-Alive" : "Close") + "\r\n");
                    }
                    requestHeaderStr.Append("\r\n");
                    byte[] sendBuffer = Encoding.UTF8.GetBytes(string.Format("{0}{1}", requestHeaderStr, postData ?? string.Empty));
                    await stream.WriteAsync(sendBuffer, 0, sendBuffer.Length);

                    // The buffer is a fixed 1,024,000 bytes and reading stops when it is full, so
                    // a longer response is cut off at that size.
                    byte[] responseBytes = new byte[1024 * 1000];
                    int len = 0;
                    // The synchronous Read runs on a pool thread so that ReceiveTimeout applies.
                    // Reading continues until IsResponseComplete is satisfied, the buffer fills,
                    // or Read returns 0 because the server closed the stream.
                    await Task.Run(() =>
                    {
                        len = stream.Read(responseBytes, 0, responseBytes.Length);
                        while (len > 0 && len < responseBytes.Length && !IsResponseComplete(responseBytes, len))
                        {
                            int n = stream.Read(responseBytes, len, responseBytes.Length - len);
                            if (n <= 0)
                            {
                                break;
                            }
                            len += n;
                        }
                        return len;
                    });
                    string tmpString = Encoding.UTF8.GetString(responseBytes, 0, len);
                    // Without a header terminator no Response is built, and the method returns
                    // null.
                    int idx = tmpString.IndexOf("\r\n\r\n");
                    if (idx >= 0)
                    {
                        string[] headers = tmpString.Substring(0, idx).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                        Dictionary<string, string> headerDict = new Dictionary<string, string>();
                        for (int i = 0; i < headers.Length; i++)
                        {
                            // The status line has no ": ", so it yields one part and is skipped. A
                            // value that itself contains ": " splits into more than two parts and
                            // is dropped. A repeated header keeps its last value.
                            string[] kv = headers[i].Split(new string[] { ": " }, StringSplitOptions.RemoveEmptyEntries);
                            if (kv.Length == 2)
                            {
                                if (headerDict.ContainsKey(kv[0]))
                                {
                                    headerDict[kv[0]] = kv[1];
                                }
                                else
                                {
                                    headerDict.Add(kv[0], kv[1]);
                                }
                            }
                        }
                        Response response = new Response
                        {
                            ResponseHeader = headerDict
                        };
                        // Example: "HTTP/1.1 200 OK" splits into three parts, giving 200;
                        // "HTTP/1.1 200" has only two parts and becomes BadRequest.
                        string[] statusLine = headers[0].Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        if (statusLine.Length > 2)
                        {
                            response.StatusCode = (HttpStatusCode)int.Parse(statusLine[1]);
                        }
                        else
                        {
                            response.StatusCode = HttpStatusCode.BadRequest;
                        }
                        // idx + 4 skips the blank line. The body is decoded as UTF-8, turned back
                        // into UTF-8 bytes, and then decoded with responseEncode.
                        response.ResponseText = responseEncode.GetString(Encoding.UTF8.GetBytes(tmpString.Substring(idx + 4)));
                        return response;
                    }
                }
            }
            catch (System.IO.IOException e)
            {
                // On a connection reset (10054) or abort (10053), the socket is disconnected with
                // reuse allowed and both flags are reset, so the next request reconnects and
                // raises ConnectionBuilt again. Other IO errors, including read timeouts, leave
                // the connection state unchanged.
                if (e.InnerException is SocketException se)
                {
                    if (se.ErrorCode == 10054 || se.ErrorCode == 10053)
                    {
                        _tcpClient.Client.Disconnect(true);
                        isConnected = false;
                        bFirstConnected = true;
                    }
                }
                Debug.WriteLine(e.Message);
            }
            catch (System.InvalidOperationException e)
            {
                Debug.WriteLine(e.Message);
            }
            catch (SocketException e)
            {
                // A failed connect moves the state from null back to false, so the next request
                // tries to connect again.
                isConnected = false;
                Debug.WriteLine(e.Message);
            }
            #endregion

            return null;
        }

        private static bool IsResponseComplete(byte[] buffer, int len)
        {
            // ASCII maps each byte to one character, so idx and len are both byte counts and can
            // be compared directly.
            string text = Encoding.ASCII.GetString(buffer, 0, len);
            int idx = text.IndexOf("\r\n\r\n");
            if (idx < 0)
            {
                return false;
            }
            foreach (string line in text.Substring(0, idx).Split(new string[] { "\r\n" }, StringSplitOptions.None))
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                {
                    int contentLength;
                    // Substring(15) skips "Content-Length:". Example: if the headers end at idx
                    // 100 and the length is 50, the message is complete once len reaches 154.
                    if (int.TryParse(line.Substring(15).Trim(), out contentLength))
                    {
                        return len >= idx + 4 + contentLength;
                    }
                }
                else if (line.StartsWith("Transfer-Encoding:", StringComparison.OrdinalIgnoreCase) && line.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // A chunked body is complete when the text ends with the terminating zero-size
                    // chunk.
                    return text.EndsWith("0\r\n\r\n");
                }
            }
            // Without a usable Content-Length or chunked header, the response counts as complete
            // as soon as the header terminator arrives.
            return true;
        }
    }

    /// <summary>
    /// 返回值类
    /// </summary>
    public class Response
    {
        /// <summary>
        /// Set to BadRequest when the status line has fewer than three space-separated parts.
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Maps each header name to its value; the status line is not included.
        /// </summary>
        public Dictionary<string, string> ResponseHeader { get; set; }

        /// <summary>
        /// The body after the blank line, decoded with the caller's encoding.
        /// </summary>
        public string ResponseText { get; set; }
    }
}
