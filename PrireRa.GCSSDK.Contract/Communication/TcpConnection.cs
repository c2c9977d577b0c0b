using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.Communication
{
    /// <summary>
    /// TCP 连接
    /// </summary>
    public class TcpConnection : IConnection
    {
        private TcpClient _client;
        private NetworkStream _stream;

        public event EventHandler<ExceptionThrownEventArgs> ExceptionThrown;
        public event EventHandler<MavlinkDataEventArgs> ReceivedMavlinkData;

        public string Host { get; }
        public int Port { get; }
        public bool IsRaisedReceivedDataEvent { get; set; }
        public bool IsOpen => _client != null && _client.Connected;
        public string SuggestedId => "Tcp_" + Host + ":" + Port;
        public string SuggestedName => Host + ":" + Port;

        public TcpConnection(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public async Task OpenAsync()
        {
            _client = new TcpClient();
            await _client.ConnectAsync(Host, Port).ConfigureAwait(false);
            _stream = _client.GetStream();
        }

        public void Close()
        {
            _client?.Close();
        }

        public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token)
        {
            try
            {
                return await _stream.ReadAsync(buffer, offset, count, token).ConfigureAwait(false);
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                ExceptionThrown?.Invoke(this, new ExceptionThrownEventArgs(e));
                return 0;
            }
        }

        public Task WriteAsync(byte[] buffer, int offset, int count)
        {
            return _stream.WriteAsync(buffer, offset, count);
        }
    }
}
