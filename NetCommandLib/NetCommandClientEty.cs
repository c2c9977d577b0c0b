/*
 * Exchanges fixed-size NetDataPacket structures over a UDP connection, each framed on the wire by
 * a leading 0x2A byte and marshalled to and from raw bytes. Construction hooks the connection's
 * data and exception events and starts a background loop that reads frames and raises
 * ReceivedNetCommand. SendNetCommandAsync2 pairs a request with its reply: it stamps the packet's
 * UserContext with a key, registers a context in a shared map, and waits up to 20 seconds on that
 * context's signal, which the read loop sets when a packet with the same key arrives. Logging in
 * starts a keep-alive loop that writes a single zero byte every 2 seconds and clears IsOnline
 * after 5 seconds without incoming data.
 */
using PrireRa.CopterDispatcher.Net.Protocols;
using PrireRa.DtuService.Sdk.Client;
using PrireRa.Communication;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
namespace NetCommandLib
{
    public class NetCommandClientEty : UdpClientEtyBase
    {
        bool _isLogined;
        NetClientType _identity;
        /// <summary>
        /// Time of the last incoming data, refreshed by Connection_GotData and compared by the
        /// keep-alive loop against its 5-second limit.
        /// </summary>
        DateTime _preReceivedDataTime;
        public NetClientType Identity
        {
            get => _identity;
            set
            {
                _identity = value;
                RaisePropertyChanged(nameof(Identity));
            }
        }
        public GCSClientEty GCS { get; set; }
        /// <summary>
        /// Setting the same value again does nothing, so repeated true assignments do not start a
        /// second keep-alive loop; true marks the client online and starts keep-alive, false marks
        /// it offline and stops it.
        /// </summary>
        public bool IsLogined
        {
            get => _isLogined;
            set
            {
                if (_isLogined != value)
                {
                    _isLogined = value;
                    RaisePropertyChanged(nameof(IsLogined));
                    if (_isLogined)
                    {
                        IsOnline = true;
                        StartSendOnlinePacketForKeepingAlive();
                    }
                    else
                    {
                        IsOnline = false;
                        StopSendOnlinePacketForKeepingAlive();
                    }
                }
            }
        }

        public int DesireReceivedPort { get; set; }

        /// <summary>
        /// ReadPacketAsync reads only one byte into this buffer, the frame marker; the packet body
        /// goes into a separate buffer.
        /// </summary>
        readonly byte[] _readBuffer = new byte[263];
        /// <summary>
        /// Pending requests keyed by the UserContext stamped on each outgoing packet;
        /// SendNetCommandAsync2 adds an entry and always removes it in its finally block.
        /// </summary>
        ConcurrentDictionary<int, NetCommandRequestContext> _requestContextMap = new ConcurrentDictionary<int, NetCommandRequestContext>();
        public NetCommandClientEty(MyUdpConnection connection) : base(connection)
        {
            // Starting from now gives the client 5 seconds before the keep-alive check can mark it
            // offline.
            _preReceivedDataTime = System.DateTime.Now;
            connection.ExceptionThrown += Connection_ExceptionThrown;
            connection.GotData += Connection_GotData;
            StartReadingPacketAsync();
        }
        
        /// <summary>
        /// Handlers are detached first, then the base is disposed, then the read and keep-alive
        /// loops are stopped.
        /// </summary>
        public override void Dispose()
        {
            _connection.ExceptionThrown -= Connection_ExceptionThrown;
            (_connection as MyUdpConnection).GotData -= Connection_GotData;
            base.Dispose();

            StopReadingPacketAsync();
            StopSendOnlinePacketForKeepingAlive();
        }

        public void EnqueueData(byte[] data)
        {
            (_connection as MyUdpConnection)?.EnqueueData(data);
        }

        /// <summary>
        /// Runs on the thread pool; each pass checks the silence timeout, sends the heartbeat, then
        /// waits 2 seconds.
        /// </summary>
        protected override void StartSendOnlinePacketForKeepingAlive()
        {
            _ctsKeepAlive = new CancellationTokenSource();
            try
            {
                Task.Run(async () =>
                {
                    while (true)
                    {
                        try
                        {
                            // This only clears IsOnline; it becomes true again when
                            // Connection_GotData sees any data.
                            if ((System.DateTime.Now - _preReceivedDataTime).TotalSeconds > 5)//超过5秒没有收到数据，则认为客户端离线
                            {
                                IsOnline = false;
                            }
                            // The heartbeat is a lone zero byte, which the 0x2A marker check in
                            // ReadPacketAsync does not treat as a command frame.
                            byte[] data = new byte[1] { 0 };
                            await Client.WriteAsync(data, 0, 1);
                        }
                        catch (ObjectDisposedException)
                        {
                            // Writing to a disposed client ends the loop.
                            break;
                        }
                        await Task.Delay(2000, _ctsKeepAlive.Token);
                    }
                });
            }
            catch (TaskCanceledException)
            {

            }
        }

        void Connection_ExceptionThrown(object sender, ExceptionThrownEventArgs e)
        {

        }
        /// <summary>
        /// Any incoming data, command or not, counts as a sign of life.
        /// </summary>
        void Connection_GotData(byte[] data)
        {
            _preReceivedDataTime = System.DateTime.Now;
            IsOnline = true;
        }

        public event EventHandler<NetCommandEventArgs> ReceivedNetCommand;


        /// <summary>
        /// Sends without waiting for a reply. The frame is the marker plus the marshalled struct,
        /// so a struct of 40 bytes would go out as 41 bytes with 0x2A first.
        /// </summary>
        public async Task SendNetCommandAsync(NetDataPacket packet)
        {
            byte[] bufferSrc = ConverStructToBytes(packet);
            byte[] bufferDes = new byte[Marshal.SizeOf(packet) + 1];
            bufferDes[0] = 0x2A;
            Array.Copy(bufferSrc, 0, bufferDes, 1, bufferSrc.Length);
            await Client.WriteAsync(bufferDes, 0, bufferDes.Length);
        }

        public async Task<NetDataPacket?> SendNetCommandAsync2(NetDataPacket packet, CancellationTokenSource cts = null)
        {
            NetCommandRequestContext responseContext = null;
            try
            {
                await Task.Run(async () =>
                {
                    NetCommandRequestContext context = new NetCommandRequestContext();
                    // The new context's hash code becomes the correlation key; a reply is matched
                    // only if the peer returns this same UserContext value.
                    packet.UserContext = context.GetHashCode();
                    context.RequestPacket = packet;
                    // The context is registered before the write so that a reply arriving quickly
                    // still finds it.
                    _requestContextMap.TryAdd(packet.UserContext, context);
                    try
                    {

                    byte[] bufferSrc = ConverStructToBytes(packet);
                    byte[] bufferDes = new byte[Marshal.SizeOf(packet) + 1];
                    bufferDes[0] = 0x2A;
                    Array.Copy(bufferSrc, 0, bufferDes, 1, bufferSrc.Length);
                    await Client.WriteAsync(bufferDes, 0, bufferDes.Length);


                    // Wait blocks the pool thread for up to 20 seconds; cancelling cts throws
                    // OperationCanceledException, which is caught below and yields null, as a
                    // timeout does.
                    bool bRet;
                    if (cts != null)
                        bRet = context.Signal.Wait(TimeSpan.FromSeconds(20), cts.Token);//等待20秒
                    else
                        bRet = context.Signal.Wait(TimeSpan.FromSeconds(20));//等待20秒
                    if (bRet)//收到应答消息了
                    {
                        responseContext = context;
                    }
                    }
                    finally
                    {
                        // Runs on reply, timeout or exception, so the map never keeps a finished
                        // request and the signal is released.
                        _requestContextMap.TryRemove(context.RequestPacket.UserContext, out _);
                        context.Signal.Dispose();
                    }
                });
            }
            catch (OperationCanceledException)
            {

            }

            if (responseContext != null)
            {
                return responseContext.ResponsePacket;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Polls every 5 ms; cancelling _cts makes Task.Delay throw TaskCanceledException, which
        /// ends the loop, while any other exception is only written to debug output and reading
        /// continues.
        /// </summary>
        protected override async void StartReadingPacketAsync()
        {
            base.StartReadingPacketAsync();
            await Task.Run(async () =>
            {
                while (true)
                {
                    try
                    {
                        var packet = await ReadPacketAsync().ConfigureAwait(false);
                        if (packet != null)
                        {
                            RaiseRecievedCommand(packet.Value);
                        }
                        await Task.Delay(5, this._cts.Token);
                    }
                    catch (Exception ex)
                    {
                        if (ex is TaskCanceledException)
                            break;
                        else
                            Debug.WriteLine(ex);
                    }
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns null when nothing was read, when the first byte is not 0x2A, when the body is
        /// shorter than the struct size, or when reading throws.
        /// </summary>
        async Task<NetDataPacket?> ReadPacketAsync()
        {
            try
            {
                int readed = await _connection.ReadAsync(_readBuffer, 0, 1);
                if (readed == 0)
                    return null;
                if (this._readBuffer[0] == 0X2A)
                {
                    int size = Marshal.SizeOf(typeof(NetDataPacket));
                    byte[] buff = new byte[size];
                    readed = await _connection.ReadAsync(buff, 0, size);
                    if (readed == size)
                    {
                        var packet = ConverBytesToStructure<NetDataPacket>(buff);
                        return packet;
                    }
                }
            }
            catch
            {

            }
            return null;
        }
        /// <summary>
        /// A matching pending request gets the packet and is woken, and the event is raised either
        /// way, so replies reach both the waiter and every subscriber.
        /// </summary>
        void RaiseRecievedCommand(NetDataPacket packet)
        {
            if (_requestContextMap.TryGetValue(packet.UserContext, out var context))
            {
                if (context != null)
                {
                    context.ResponsePacket = packet;
                    context.Signal.Set();
                }
            }
            ReceivedNetCommand?.Invoke(this, new NetCommandEventArgs { Packet = packet });
        }
        /// <summary>
        /// Copies the struct through a temporary unmanaged block sized by Marshal.SizeOf, which is
        /// freed before returning.
        /// </summary>
        static byte[] ConverStructToBytes(object structObj)
        {
            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(structObj, structPtr, false);
            Marshal.Copy(structPtr, bytes, 0, size);
            Marshal.FreeHGlobal(structPtr);
            return bytes;
        }

        static T ConverBytesToStructure<T>(byte[] bytesBuffer)
        {
            // Rejects any buffer whose length differs from the struct's marshalled size, so the
            // unmanaged copy cannot overrun.
            if (bytesBuffer.Length != Marshal.SizeOf(typeof(T)))
                throw new System.ArgumentException("bytesBuffer参数和structObject参数字节长度不一致。");
            IntPtr structPtr = Marshal.AllocHGlobal(bytesBuffer.Length);
            for (int i = 0; i < bytesBuffer.Length; i++)
            {
                Marshal.WriteByte(structPtr, i, bytesBuffer[i]);
            }
            T structObject = (T)Marshal.PtrToStructure(structPtr, typeof(T));
            Marshal.FreeHGlobal(structPtr);
            return structObject;
        }
    }
    public class NetCommandEventArgs : EventArgs
    {
        public NetDataPacket Packet { get; set; }
    }
    /// <summary>
    /// Holds one outstanding request: the sender waits on Signal, and the read loop fills
    /// ResponsePacket before setting it.
    /// </summary>
    class NetCommandRequestContext
    {
        public NetDataPacket RequestPacket { get; set; }
        public NetDataPacket ResponsePacket { get; set; }
        public ManualResetEventSlim Signal { get; } = new ManualResetEventSlim(false);
    }
}
