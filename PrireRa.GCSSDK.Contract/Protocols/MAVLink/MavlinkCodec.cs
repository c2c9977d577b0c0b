using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PrireRa.Protocols.MAVLink
{
    /// <summary>
    /// MAVLink v1 帧: 0xFE, 长度, 序号, 系统Id, 组件Id, 消息Id, 负载, CRC(X.25, 含 CRC_EXTRA)
    /// 消息Id 大于 255 时用 v2 帧(收到的 v2 帧也按 v2 校验): 0xFD, 长度, 不兼容标志, 兼容标志, 序号, 系统Id, 组件Id, 消息Id(3字节), 负载, CRC
    /// </summary>
    public class MavlinkPacket
    {
        public byte Seq { get; set; }
        public byte SystemId { get; set; }
        public byte ComponentId { get; set; }
        public int MessageId { get; set; }
        public byte[] Payload { get; set; }

        /// <summary>
        /// 读负载(补零到255字节, 以便读取较短的负载)
        /// </summary>
        public BinaryReader Reader()
        {
            var bs = new byte[255];
            Buffer.BlockCopy(Payload, 0, bs, 0, Payload.Length);
            return new BinaryReader(new MemoryStream(bs));
        }
    }

    public static class MavlinkCodec
    {
        public const byte STX = 0xFE;
        public const byte STX2 = 0xFD;

        private static readonly Dictionary<int, byte> CrcExtra = new Dictionary<int, byte>
        {
            { MSG.HEARTBEAT, 50 }, { MSG.SYS_STATUS, 124 }, { MSG.PARAM_REQUEST_READ, 214 },
            { MSG.PARAM_REQUEST_LIST, 159 }, { MSG.PARAM_VALUE, 220 }, { MSG.PARAM_SET, 168 },
            { MSG.GPS_RAW_INT, 24 }, { MSG.ATTITUDE, 39 }, { MSG.GLOBAL_POSITION_INT, 104 },
            { MSG.MISSION_REQUEST, 230 }, { MSG.MISSION_SET_CURRENT, 28 }, { MSG.MISSION_CURRENT, 28 },
            { MSG.MISSION_REQUEST_LIST, 132 }, { MSG.MISSION_COUNT, 221 }, { MSG.MISSION_ITEM_REACHED, 11 },
            { MSG.MISSION_ACK, 153 }, { MSG.MISSION_REQUEST_INT, 196 }, { MSG.RC_CHANNELS, 118 },
            { MSG.REQUEST_DATA_STREAM, 148 }, { MSG.RC_CHANNELS_OVERRIDE, 124 }, { MSG.MISSION_ITEM_INT, 38 },
            { MSG.VFR_HUD, 20 }, { MSG.COMMAND_LONG, 152 }, { MSG.COMMAND_ACK, 143 }, { MSG.COMMAND_CANCEL, 14 }, { MSG.FILE_TRANSFER_PROTOCOL, 84 },
            { MSG.LOG_REQUEST_LIST, 128 }, { MSG.LOG_ENTRY, 56 }, { MSG.LOG_REQUEST_DATA, 116 },
            { MSG.LOG_DATA, 134 }, { MSG.LOG_REQUEST_END, 203 }, { MSG.GPS_RTCM_DATA, 35 }, { MSG.HOME_POSITION, 104 },
            { MSG.STATUSTEXT, 83 }, { MSG.RAW_IMU, 144 }, { MSG.SCALED_IMU2, 76 }, { MSG.SENSOR_OFFSETS, 134 },
            { MSG.AUTOPILOT_VERSION, 178 },
            { MSG.CAN_FRAME, 132 }, { MSG.SYSTEM_TIME, 137 }, { MSG.STORAGE_INFORMATION, 179 }, { MSG.CAMERA_CAPTURE_STATUS, 12 },
            { MSG.UAVCAN_NODE_INFO, 95 },
        };

        public static ushort Crc(byte[] buffer, int offset, int count, ushort crc = 0xFFFF)
        {
            for (int i = offset; i < offset + count; i++)
            {
                crc = Accumulate(buffer[i], crc);
            }
            return crc;
        }

        private static ushort Accumulate(byte b, ushort crc)
        {
            byte tmp = (byte)(b ^ (byte)(crc & 0xFF));
            tmp ^= (byte)(tmp << 4);
            return (ushort)((crc >> 8) ^ (tmp << 8) ^ (tmp << 3) ^ (tmp >> 4));
        }

        public static bool IsKnown(int msgId) => CrcExtra.ContainsKey(msgId);

        public static byte[] Pack(byte seq, byte systemId, byte componentId, int msgId, byte[] payload, bool v2 = false)
        {
            v2 = v2 || msgId > 255;
            int header = v2 ? 10 : 6;
            var frame = new byte[payload.Length + header + 2];
            frame[0] = v2 ? STX2 : STX;
            frame[1] = (byte)payload.Length;
            int at = v2 ? 4 : 2;
            frame[at] = seq;
            frame[at + 1] = systemId;
            frame[at + 2] = componentId;
            frame[at + 3] = (byte)msgId;
            if (v2)
            {
                frame[8] = (byte)(msgId >> 8);
                frame[9] = (byte)(msgId >> 16);
            }
            Buffer.BlockCopy(payload, 0, frame, header, payload.Length);
            ushort crc = Accumulate(CrcExtra[msgId], Crc(frame, 1, payload.Length + header - 1));
            frame[payload.Length + header] = (byte)crc;
            frame[payload.Length + header + 1] = (byte)(crc >> 8);
            return frame;
        }

        /// <summary>
        /// 定长字符数组(param_id, text 等)
        /// </summary>
        public static byte[] Chars(string text, int length)
        {
            var bs = new byte[length];
            var src = Encoding.ASCII.GetBytes(text ?? string.Empty);
            Buffer.BlockCopy(src, 0, bs, 0, Math.Min(length, src.Length));
            return bs;
        }

        public static string ReadChars(BinaryReader reader, int length)
        {
            var s = Encoding.ASCII.GetString(reader.ReadBytes(length));
            int end = s.IndexOf('\0');
            return end < 0 ? s : s.Substring(0, end);
        }

        /// <summary>
        /// 按线上顺序写字段(小端)
        /// </summary>
        public static byte[] Payload(Action<BinaryWriter> write)
        {
            using (var ms = new MemoryStream())
            using (var writer = new BinaryWriter(ms))
            {
                write(writer);
                writer.Flush();
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// 从字节流中找出完整的帧; 帧可跨多次读取, 校验错的帧丢弃
    /// </summary>
    public class MavlinkParser
    {
        private readonly List<byte> _buffer = new List<byte>();

        public int DroppedCount { get; private set; }

        public List<MavlinkPacket> Parse(byte[] data, int offset, int count)
        {
            var packets = new List<MavlinkPacket>();
            for (int i = offset; i < offset + count; i++)
            {
                _buffer.Add(data[i]);
            }

            while (true)
            {
                int start = _buffer.FindIndex(b => b == MavlinkCodec.STX || b == MavlinkCodec.STX2);
                if (start < 0)
                {
                    _buffer.Clear();
                    break;
                }
                _buffer.RemoveRange(0, start);
                int header = _buffer[0] == MavlinkCodec.STX2 ? 10 : 6;
                if (_buffer.Count < header + 2 || _buffer.Count < _buffer[1] + header + 2)
                {
                    break;
                }

                int len = _buffer[1];
                var frame = _buffer.GetRange(0, len + header + 2).ToArray();
                int at = header == 10 ? 4 : 2;
                int msgId = header == 10 ? frame[7] | frame[8] << 8 | frame[9] << 16 : frame[5];
                // v2 帧只收不带不兼容标志(签名)的
                if (MavlinkCodec.IsKnown(msgId) && (header == 6 || frame[2] == 0))
                {
                    var payload = new byte[len];
                    Buffer.BlockCopy(frame, header, payload, 0, len);
                    var check = MavlinkCodec.Pack(frame[at], frame[at + 1], frame[at + 2], msgId, payload, header == 10);
                    if (check.Length == frame.Length && check[len + header] == frame[len + header] && check[len + header + 1] == frame[len + header + 1])
                    {
                        packets.Add(new MavlinkPacket { Seq = frame[at], SystemId = frame[at + 1], ComponentId = frame[at + 2], MessageId = msgId, Payload = payload });
                        _buffer.RemoveRange(0, len + header + 2);
                        continue;
                    }
                    DroppedCount++;
                }
                // 未知消息或校验错: 跳过此起始字节, 重新同步
                _buffer.RemoveAt(0);
            }
            return packets;
        }
    }
}
