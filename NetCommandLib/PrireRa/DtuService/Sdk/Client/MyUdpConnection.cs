using PrireRa.Communication;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
namespace PrireRa.DtuService.Sdk.Client
{
    /// <summary>
    /// The link to one remote UDP peer over a socket that the owner shares: it writes datagrams to the peer, and the owner,
    /// which receives on the socket, hands the peer's datagrams in through EnqueueData for ReadAsync to read.
    /// </summary>
    public class MyUdpConnection : IDisposable
    {
        readonly UdpClient _udpClient;
        readonly IPEndPoint _remoteEndPoint;
        readonly Queue<byte> _received = new Queue<byte>();
        readonly SemaphoreSlim _receivedSignal = new SemaphoreSlim(0);
        readonly CancellationTokenSource _closed = new CancellationTokenSource();

        public MyUdpConnection(UdpClient udpClient, IPEndPoint remoteEndPoint)
        {
            _udpClient = udpClient;
            _remoteEndPoint = remoteEndPoint;
        }

        public event EventHandler<ExceptionThrownEventArgs> ExceptionThrown;
        public event Action<byte[]> GotData;

        public void EnqueueData(byte[] data)
        {
            lock (_received)
            {
                foreach (var b in data)
                    _received.Enqueue(b);
            }
            _receivedSignal.Release();
            GotData?.Invoke(data);
        }

        /// <summary>
        /// Reads up to count received bytes, waiting until some arrive; 0 once the connection is closed.
        /// </summary>
        public async Task<int> ReadAsync(byte[] buffer, int offset, int count)
        {
            while (true)
            {
                lock (_received)
                {
                    if (_received.Count > 0)
                    {
                        int readed = Math.Min(count, _received.Count);
                        for (int i = 0; i < readed; i++)
                            buffer[offset + i] = _received.Dequeue();
                        return readed;
                    }
                }
                try
                {
                    await _receivedSignal.WaitAsync(_closed.Token);
                }
                catch (OperationCanceledException)
                {
                    return 0;
                }
            }
        }

        public async Task WriteAsync(byte[] buffer, int offset, int count)
        {
            if (_closed.IsCancellationRequested)
                throw new ObjectDisposedException(nameof(MyUdpConnection));
            var datagram = new byte[count];
            Array.Copy(buffer, offset, datagram, 0, count);
            try
            {
                await _udpClient.SendAsync(datagram, count, _remoteEndPoint);
            }
            catch (SocketException ex)
            {
                ExceptionThrown?.Invoke(this, new ExceptionThrownEventArgs(ex));
            }
        }

        public void Dispose()
        {
            _closed.Cancel();
        }
    }
}
