/*
 * Talks to an infrared camera over UDP and reads its temperature statistics. Commands go out as
 * fixed 8-byte frames, and a background loop sorts incoming packets by their second byte into
 * either a queue of data packets or the pending request waiting on that reply code. A caller
 * registers a request under its expected reply code and blocks until the loop fills in the reply
 * and signals it, or until a 3-second timeout. Data packets must already be queued when the
 * matching reply arrives, because the reply's frame count decides how many are taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace InfraredCameraPlayer
{
    internal abstract class ViscaProtocolCamera : CameraBase
    {
        /// <summary>
        /// Pending requests keyed by the reply code they expect, so only one request per reply code
        /// can wait at a time; the receive loop looks replies up here.
        /// </summary>
        private readonly Dictionary<CmdType, NormalRequestContext> _mapRequest = new Dictionary<CmdType, NormalRequestContext>();

        /// <summary>
        /// Data packets from the receive loop, consumed by GetMoreDataRequestContext; every access
        /// locks on the queue itself because the two run on different threads.
        /// </summary>
        private readonly Queue<byte[]> _dataQueque = new Queue<byte[]>();

        private UdpClient _udpClient;

        /// <summary>
        /// Parameter numbers; the values are not contiguous (for example 0x09 to 0x0C are absent).
        /// </summary>
        private enum ParamType
        {
            VideoFormat = 0x00, //视频格式
            OSDState = 0x01, //OSD菜单显示与否
            OSDAlpha = 0x02, //清除视频底板色
            ColorBar = 0x03,
            ColorExtremum = 0x04, //-
            BatteryAutoCheck = 0x05, //-
            StarColor = 0x06, //-
            VerticalFilterThreshold = 0x07, //-
            Brightness = 0x08, //亮度   
            AutoAdjust = 0x0D, //亮度/对比度自动调节
            ImageEnhancement = 0x0E, //图像增强类型  0=线性 1=平台
            EnhancementLevel = 0x0F, //图像增强系数
            DetailCoefficient = 0x10, //细节提升系数
            ImageContrast = 0x11, //细节对比度系数
            ImageFlip = 0x12, //图像上下翻转
            OSDFlip = 0x13, //OSD上下翻转
            CheckColorBarShow = 0x16, //显示色温条开关
            GrayAlarmThreshold = 0x17, //报警阈值
            FrameRate = 0x18, //帧频
            SceneUpdateSpeed = 0x1A, //-
        }

        /// <summary>
        /// Each request with a reply uses an even code, and its reply is the next odd code (0x28
        /// gets 0x29); Reboot and FreezeImage have no reply code here.
        /// </summary>
        private enum CmdType : byte
        {
            GetHeartbeat = 0x00, //心跳请求。
            ReplyHeartbeat = 0x01, //心跳请求应答。
            GetVersion = 0x02, //程序版本号请求。
            ReplyVersion = 0x03, //程序版本号请求应答。
            Reboot = 0x08, //系统重启命令。

            GetParams = 0x20, //参数信息读取命令。
            ReplyParams = 0x21, //参数信息读取应答。
            SetParams = 0x22, //参数信息设置命令。
            ReplySetParams = 0x23, //参数信息设置应答。
            SaveParams = 0x24, //参数信息保存命令。
            ReplySaveParams = 0x25, //参数信息保存应答。
            GetTempDbData = 0x26, //温度数据下载命令。
            ReplyTempDbData = 0x27, //温度数据上传命令。
            GetRealtimeParams = 0x28, //实时参数获取命令
            ReplyRealtimeParams = 0x29, //实时参数获取应答

            FreezeImage = 0x40, //画面冻帧命令。
            GetPointTemp = 0x66, //第66条命令读取红外像素点温度请求。
            ReplyPointTemp = 0x67, //第67条命令读取红外像素点温度应答。
        }

        private class NormalRequestContext
        {
            public CmdType RequestCmd { get; private set; }

            public CmdType? ReplyCmd { get; private set; }

            public byte[] RequestBuffer { get; set; }

            public byte[] ReplyBuffer { get; private set; }

            public ManualResetEventSlim Signal { get; private set; }

            public NormalRequestContext(CmdType requestCmd, CmdType? replyCmd = null)
            {
                RequestCmd = requestCmd;
                ReplyCmd = replyCmd;
                // Only requests that expect a reply get a wait handle, so Signal stays null when
                // replyCmd is null.
                if (replyCmd != null) Signal = new ManualResetEventSlim(false);
            }

            public virtual void AnalyzeRelyData(byte[] replyData)
            {
                ReplyBuffer = replyData;
            }
        }

        private class GetMoreDataRequestContext : NormalRequestContext
        {
            private readonly Queue<byte[]> _dataQueque;

            public List<byte[]> DataBufferCollection { get; } = new List<byte[]>();

            private int _frameCount;

            public GetMoreDataRequestContext(Queue<byte[]> dataQueue,CmdType requestCmd, CmdType? replyCmd = null) :
                base(requestCmd, replyCmd)
            {
                _dataQueque = dataQueue;
            }

            /// <summary>
            /// Takes the frame count from byte 3 of the reply and moves that many packets from the
            /// shared queue. If the queue runs short, fewer are collected: a count of 2 with one
            /// queued packet yields a single buffer.
            /// </summary>
            public override void AnalyzeRelyData(byte[] replyData)
            {
                base.AnalyzeRelyData(replyData);
                _frameCount = replyData.Length > 3 ? replyData[3] : 0;
                while (_frameCount-- > 0)
                {
                    byte[] buffer = null;
                    lock (_dataQueque)
                    {
                        if (_dataQueque.Count > 0)
                        {
                            var data = _dataQueque.Dequeue();
                            if (data != null)
                                buffer = data;
                        }
                    }
                    if (buffer != null) DataBufferCollection.Add(buffer);
                }
            }
        }

        public override bool GetPointTemperature(int x, int y, out float temp)
        {
            temp = 0;
            // The x, y arguments are not placed in the frame; the request sends four zero
            // parameter bytes.
            var request = new GetMoreDataRequestContext(_dataQueque, CmdType.GetRealtimeParams, CmdType.ReplyRealtimeParams)
            {
                RequestBuffer = ConstructCmdFrame((byte)CmdType.GetRealtimeParams, new byte[4])
            };
            var ret = ExecuteCmd(request);
            if (ret) return true;
            return false;
        }

        public override bool GetTempState(ref HVTNetInterface.HVT_TEMP_STAT_S state)
        {
            var request = new GetMoreDataRequestContext(_dataQueque, CmdType.GetRealtimeParams, CmdType.ReplyRealtimeParams)
            {
                RequestBuffer = ConstructCmdFrame((byte)CmdType.GetRealtimeParams, new byte[4])
            };
            var ret = ExecuteCmd(request);
            if (ret)
            {
                var buffer = request.DataBufferCollection.FirstOrDefault();
                // 0x2C + 4 = 48 bytes is the minimum needed for the last field read, the 4-byte
                // average temperature at offset 0x2C.
                if (buffer != null && buffer.Length >= 0x2C + 4)
                {
                    int pos = 0;
                    // Offsets count from the first byte of the stored packet, and BitConverter
                    // reads in the machine's byte order.
                    state.min_gray = BitConverter.ToUInt32(buffer, pos);
                    pos += 4;
                    state.avg_gray = BitConverter.ToUInt32(buffer, pos);
                    pos += 4;
                    state.max_gray = BitConverter.ToUInt32(buffer, pos);

                    //max temp
                    pos = 0x18;
                    state.max_temp = BitConverter.ToInt32(buffer, pos); pos += 4;
                    state.max_x = BitConverter.ToInt16(buffer, pos); pos += 2;
                    state.max_y = BitConverter.ToInt16(buffer, pos); pos += 2;

                    //min temp
                    pos = 0x20;
                    state.min_temp = BitConverter.ToInt32(buffer, pos); pos += 4;
                    state.min_x = BitConverter.ToInt16(buffer, pos); pos += 2;
                    state.min_y = BitConverter.ToInt16(buffer, pos); pos += 2;

                    //avg temp
                    pos = 0x2C;
                    state.avg_temp = BitConverter.ToInt32(buffer, pos);
                }
            }
            return ret;
        }

        #region 协议包组装
        //上位机向下位机发送命令，一般含8个字节，但当发送设置命令时，可含12个字节
        //帧头  源地址  目标地址  命令号   参数1  参数2  参数3  参数4
        //帧头(1字节)：固定为0xF8；
        //源地址(1字节)：固定为0x00；
        //目标地址(1字节)：指向性命令的目标地址，一般由上位机设置，同机协议车下位机往上位机发送的地址默认值为 0x10，同时通过参数1可设置多机通讯地址；若由机载设备往上位机发送命令，固定为0xC0；
        //命令号(1字节)：指明命令类型。命令名称、命令号、命令字节数和命令功能如表3-1所示。
        //参数1、参数2（1字节）
        //参数3、参数4（1字节）：参数1-4的内容由命令号确定,需注意的是对于向下机发送的16位数据先发16位数据的低字节；
        //校验码（1字节）：发送帧中各字节的模256的和
        private byte[] ConstructCmdFrame(byte cmd, byte[] data)
        {
            byte from = 0x00;
            // The checksum adds every byte except the 0xF8 header, and the byte cast keeps the sum
            // modulo 256. With cmd 0x28 and four zero bytes, the frame is F8 00 28 00 00 00 00 28.
            // data must hold at least 4 bytes.
            var buffer = new byte[] { 0xF8, from, cmd, data[0], data[1], data[2], data[3], (byte)(from + cmd + data[0] + data[1] + data[2] + data[3]) };
            return buffer;
        }
        #endregion

        #region 网络收发

        /// <summary>
        /// Returns false with no socket. A request is registered only when it expects a reply and
        /// no other request is waiting on that code; otherwise the frame is sent and true is
        /// returned without waiting.
        /// </summary>
        private bool ExecuteCmd(NormalRequestContext request)
        {
            if (_udpClient != null)
            {
                if (request.ReplyCmd != null && !_mapRequest.ContainsKey(request.ReplyCmd.Value))
                {
                    _mapRequest.Add(request.ReplyCmd.Value, request);
                    // Reset before sending so a signal left over from an earlier use cannot end
                    // the wait early.
                    request.Signal.Reset();
                    _udpClient.Send(request.RequestBuffer, request.RequestBuffer.Length);
                    var ret = request.Signal.Wait(3000); //等等锁信号(3秒超时)，否则视为超时
                    // Removed whether or not the reply came, so a late reply after a timeout finds
                    // no request and is dropped.
                    _mapRequest.Remove(request.ReplyCmd.Value);
                    return ret;
                }
                _udpClient.Send(request.RequestBuffer, request.RequestBuffer.Length);
                return true;
            }
            return false;
        }

        private void StartReceivingLoop(CancellationToken token)
        {
            Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    // ReceiveAsync does not observe the token, so cancellation takes effect only
                    // at the next delay or loop check.
                    var ret = await _udpClient.ReceiveAsync();
                    var buffer = ret.Buffer;
                    // At least 3 bytes are needed, since the type is read from byte 1 and the
                    // command code from byte 2.
                    if (buffer == null || buffer.Length < 3) continue;

                    byte type = buffer[1];
                    if (type == 0x01)
                    {
                        // image
                        lock (_dataQueque)
                        {
                            _dataQueque.Enqueue(buffer);
                        }
                    }
                    else if (type == 0x0)
                    {
                        //cmd
                        var cmd = buffer[2];
                        // The code at byte 2 is matched against the reply codes used as keys,
                        // which is why requests register under ReplyCmd rather than RequestCmd.
                        if (_mapRequest.TryGetValue((CmdType)cmd, out var request))
                        {
                            // The reply is parsed before Set so that the waiting caller sees the
                            // filled buffers once it wakes.
                            request.AnalyzeRelyData(buffer);
                            request.Signal.Set();
                        }
                    }
                    // Cancelling the token makes this delay throw, which ends the loop and the
                    // task.
                    await Task.Delay(10, token);
                }
            });
        }
        #endregion
    }
}
