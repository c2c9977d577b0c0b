using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 通过 UDP 与载荷设备（相机、喊话器）收发数据包的基类: 请求按编号等待应答，应答由子类在 OnReceivedBuffer 中解析。
    /// </summary>
    public abstract class UdpSenderBase
    {
        protected readonly ConcurrentDictionary<short, RequestContext> _mapContext = new ConcurrentDictionary<short, RequestContext>();
        private UdpClient _udpClient;
        private IPEndPoint _remoteEndPoint;
        private CancellationTokenSource _ctsHeartbeat;

        public void Connect(string ip, int port, int localPort)
        {
            _remoteEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);
            _udpClient = new UdpClient(localPort);
            _ = ReceiveLoopAsync(_udpClient);
        }

        public void Disconnect()
        {
            _ctsHeartbeat?.Cancel();
            _udpClient?.Close();
            _udpClient = null;
        }

        /// <summary>
        /// 经转发服务连接时，定时发送心跳（飞机的请求ID，支持多设备时再加设备 IP 尾码），转发服务据此转发本设备的数据。
        /// </summary>
        public void StartSendingHeartbeatLoop(string requestCopterID, byte? ipLastByte)
        {
            _ctsHeartbeat = new CancellationTokenSource();
            var token = _ctsHeartbeat.Token;
            var idBytes = Encoding.ASCII.GetBytes(requestCopterID ?? string.Empty);
            var heartbeat = new byte[idBytes.Length + (ipLastByte.HasValue ? 1 : 0)];
            Array.Copy(idBytes, heartbeat, idBytes.Length);
            if (ipLastByte.HasValue) heartbeat[idBytes.Length] = ipLastByte.Value;
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested && _udpClient is UdpClient client)
                {
                    await client.SendAsync(heartbeat, heartbeat.Length, _remoteEndPoint);
                    try
                    {
                        await Task.Delay(1000, token);
                    }
                    catch (TaskCanceledException)
                    {
                    }
                }
            });
        }

        public async Task<RequestContext> Request(short id, byte[] data, CancellationToken token, int millSeconds)
        {
            var context = new RequestContext { RequestData = data, Result = Result.Timeout, Signal = new ManualResetEventSlim(false) };
            _mapContext[id] = context;
            await _udpClient.SendAsync(data, data.Length, _remoteEndPoint);
            try
            {
                await Task.Factory.StartNew(() => context.Signal.Wait(millSeconds, token), TaskCreationOptions.LongRunning);
            }
            catch (OperationCanceledException)
            {
            }
            _mapContext.TryRemove(id, out _);
            return context;
        }

        protected abstract void OnReceivedBuffer(byte[] buffer);

        protected static T BytesToStruct<T>(byte[] bytes)
        {
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        private async Task ReceiveLoopAsync(UdpClient client)
        {
            while (true)
            {
                UdpReceiveResult received;
                try
                {
                    received = await client.ReceiveAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
                {
                    return;
                }
                OnReceivedBuffer(received.Buffer);
            }
        }
    }

    /// <summary>
    /// 一次请求的上下文: 请求数据、应答数据、结果和应答到达的信号。
    /// </summary>
    public class RequestContext
    {
        public byte[] RequestData { get; set; }
        public byte[] ReplyData { get; set; }
        public Result Result { get; set; }
        public ManualResetEventSlim Signal { get; set; }
    }

    /// <summary>
    /// 相机 UDP 数据包中的 MAVLink 载荷: 命令字 0x52, 8 字节数据（数据[0] 为 CMDTYPE）, 数据长度。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MavLinkPacketForCamera
    {
        public byte Cmd;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Data;
        public byte DataLen;
    }

    /// <summary>
    /// Visca 相机的镜头控制子命令（同 012 GalreNix 协议）。
    /// </summary>
    public enum PTZ_CONTROL_COMM
    {
        ZOOM_IN = 11,
        ZOOM_OUT = 12,
        FOCUS_NEAR = 13,
        FOCUS_FAR = 14,
        IRIS_OPEN = 15,
        IRIS_CLOSE = 16,
    }
}
