using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.Communication
{
    /// <summary>
    /// UDP 连接: 一个报文可分多次读出
    /// </summary>
    public abstract class UdpConnectionBase : IConnection
    {
        private UdpClient _client;
        private Task<UdpReceiveResult> _receiving;
        private byte[] _pending;
        private int _pendingOffset;

        public event EventHandler<ExceptionThrownEventArgs> ExceptionThrown;
        public event EventHandler<MavlinkDataEventArgs> ReceivedMavlinkData;

        public bool IsRaisedReceivedDataEvent { get; set; }
        public bool IsOpen { get; private set; }
        public int LocalPort { get; set; }
        public abstract string SuggestedId { get; }
        public abstract string SuggestedName { get; }

        /// <summary>
        /// 发往的地址
        /// </summary>
        protected abstract IPEndPoint RemoteEndPoint { get; }

        protected UdpConnectionBase(int localPort)
        {
            LocalPort = localPort;
        }

        public virtual Task OpenAsync()
        {
            _client = new UdpClient(LocalPort);
            _pending = null;
            _receiving = null;
            IsOpen = true;
            return Task.FromResult(0);
        }

        public void Close()
        {
            IsOpen = false;
            _client?.Close();
        }

        public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token)
        {
            if (_pending == null)
            {
                try
                {
                    _receiving = _receiving ?? _client.ReceiveAsync();
                    using (var waiting = CancellationTokenSource.CreateLinkedTokenSource(token))
                    {
                        await Task.WhenAny(_receiving, Task.Delay(Timeout.Infinite, waiting.Token)).ConfigureAwait(false);
                        waiting.Cancel(); // 收到报文后结束这次的等待, 不在长期的 token 上留下登记
                    }
                    token.ThrowIfCancellationRequested();
                    _pending = (await _receiving.ConfigureAwait(false)).Buffer;
                    _pendingOffset = 0;
                    _receiving = null;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    _receiving = null;
                    if (IsOpen)
                    {
                        ExceptionThrown?.Invoke(this, new ExceptionThrownEventArgs(e));
                    }
                    return 0;
                }
            }

            int n = Math.Min(count, _pending.Length - _pendingOffset);
            Buffer.BlockCopy(_pending, _pendingOffset, buffer, offset, n);
            _pendingOffset += n;
            if (_pendingOffset >= _pending.Length)
            {
                _pending = null;
            }
            return n;
        }

        public async Task WriteAsync(byte[] buffer, int offset, int count)
        {
            var bs = new byte[count];
            Buffer.BlockCopy(buffer, offset, bs, 0, count);
            await _client.SendAsync(bs, count, RemoteEndPoint).ConfigureAwait(false);
        }
    }
}
