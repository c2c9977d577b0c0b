using System;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Communication;

namespace PrireRa.Protocols.MAVLink
{
    /// <summary>
    /// 连接上的 MAVLink 端点(EHCopter.InternalCopter): 收帧, 发帧, 命令与应答
    /// </summary>
    public class PrireraCopter
    {
        public class CommandAckEventArgs : EventArgs
        {
            public CommandAckEventArgs(MAV_CMD command, MAV_RESULT result)
            {
                Command = command;
                Result = result;
            }

            public MAV_CMD Command { get; }
            public MAV_RESULT Result { get; }
        }

        public const byte GcsSystemId = 255;
        public const byte GcsComponentId = 190;

        private readonly MavlinkParser _parser = new MavlinkParser();
        private readonly object _sendLock = new object();
        private CancellationTokenSource _cts;
        private byte _seq;

        public PrireraCopter(IConnection connection)
        {
            Connection = connection;
        }

        public IConnection Connection { get; }
        public byte TargetSystem { get; set; } = 1;
        public byte TargetComponent { get; set; } = 1;

        public event EventHandler<MavlinkPacket> PacketReceived;
        public event EventHandler<CommandAckEventArgs> ReceivedCommandAck;
        public event Action<string> GetLogDataEvent; // the drone's STATUSTEXT lines

        public void Start()
        {
            Stop();
            _cts = new CancellationTokenSource();
            var token = _cts.Token;
            Task.Run(() => ReadLoopAsync(token));
        }

        public void Stop()
        {
            _cts?.Cancel();
        }

        private async Task ReadLoopAsync(CancellationToken token)
        {
            var buffer = new byte[4096];
            while (!token.IsCancellationRequested)
            {
                int n;
                try
                {
                    n = await Connection.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                if (n == 0)
                {
                    if (!Connection.IsOpen)
                    {
                        break;
                    }
                    continue;
                }

                foreach (var packet in _parser.Parse(buffer, 0, n))
                {
                    try
                    {
                        if (packet.MessageId == MSG.COMMAND_ACK)
                        {
                            var reader = packet.Reader();
                            ReceivedCommandAck?.Invoke(this, new CommandAckEventArgs((MAV_CMD)reader.ReadUInt16(), (MAV_RESULT)reader.ReadByte()));
                        }
                        if (packet.MessageId == MSG.STATUSTEXT && GetLogDataEvent != null)
                        {
                            var reader = packet.Reader();
                            reader.ReadByte();
                            GetLogDataEvent(MavlinkCodec.ReadChars(reader, 50));
                        }
                        PacketReceived?.Invoke(this, packet);
                    }
                    catch (Exception)
                    {
                        // 订阅者抛出的异常不结束读循环
                    }
                }
            }
        }

        public Task SendAsync(int msgId, byte[] payload)
        {
            byte[] frame;
            lock (_sendLock)
            {
                frame = MavlinkCodec.Pack(_seq++, GcsSystemId, GcsComponentId, msgId, payload);
            }
            return Connection.WriteAsync(frame, 0, frame.Length);
        }

        /// <summary>
        /// 等待满足条件的帧; 超时或取消返回 null
        /// </summary>
        public async Task<MavlinkPacket> WaitAsync(Func<MavlinkPacket, bool> match, int millisecondsTimeout, CancellationToken token = default(CancellationToken))
        {
            // 续延不在读循环线程上执行
            var tcs = new TaskCompletionSource<MavlinkPacket>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<MavlinkPacket> handler = (s, p) =>
            {
                if (match(p))
                {
                    tcs.TrySetResult(p);
                }
            };
            PacketReceived += handler;
            try
            {
                await Task.WhenAny(tcs.Task, Task.Delay(millisecondsTimeout, token)).ConfigureAwait(false);
                return tcs.Task.IsCompleted ? tcs.Task.Result : null;
            }
            finally
            {
                PacketReceived -= handler;
            }
        }

        /// <summary>
        /// 发送并等待应答帧(先挂等待再发送)
        /// </summary>
        public async Task<MavlinkPacket> RequestAsync(int msgId, byte[] payload, Func<MavlinkPacket, bool> reply, int millisecondsTimeout, CancellationToken token = default(CancellationToken))
        {
            var waiting = WaitAsync(reply, millisecondsTimeout, token);
            await SendAsync(msgId, payload).ConfigureAwait(false);
            return await waiting.ConfigureAwait(false);
        }

        public Task DoCommandAsync(MAV_CMD command, float p1 = 0, float p2 = 0, float p3 = 0, float p4 = 0, float p5 = 0, float p6 = 0, float p7 = 0)
        {
            return SendAsync(MSG.COMMAND_LONG, CommandLong(command, p1, p2, p3, p4, p5, p6, p7));
        }

        /// <summary>
        /// 发命令并等 COMMAND_ACK; 超时返回 null
        /// </summary>
        public async Task<MAV_RESULT?> DoCommandWithAckAsync(MAV_CMD command, int millisecondsTimeout, float p1 = 0, float p2 = 0, float p3 = 0, float p4 = 0, float p5 = 0, float p6 = 0, float p7 = 0)
        {
            var ack = await RequestAsync(MSG.COMMAND_LONG, CommandLong(command, p1, p2, p3, p4, p5, p6, p7),
                p => p.MessageId == MSG.COMMAND_ACK && p.Reader().ReadUInt16() == (ushort)command, millisecondsTimeout).ConfigureAwait(false);
            if (ack == null)
            {
                return null;
            }
            var reader = ack.Reader();
            reader.ReadUInt16();
            return (MAV_RESULT)reader.ReadByte();
        }

        private byte[] CommandLong(MAV_CMD command, float p1, float p2, float p3, float p4, float p5, float p6, float p7)
        {
            return MavlinkCodec.Payload(w =>
            {
                w.Write(p1); w.Write(p2); w.Write(p3); w.Write(p4); w.Write(p5); w.Write(p6); w.Write(p7);
                w.Write((ushort)command);
                w.Write(TargetSystem);
                w.Write(TargetComponent);
                w.Write((byte)0);
            });
        }
    }
}
