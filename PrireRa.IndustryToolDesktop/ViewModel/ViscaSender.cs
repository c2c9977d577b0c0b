/*
 * Sends fixed-layout UDP command packets to a camera (storage query, clock sync, focus, iris and
 * zoom control, photo and recording) and matches the replies to the waiting requests. Each public
 * method calls ConstructRequestData to get a packet and a command code, passes both to the base
 * Request with a 3000 ms timeout, and turns the RequestContext's Result into a bool or an SDInfo.
 * Replies come in through OnReceivedBuffer, which classifies the six-byte header as success or
 * error and reads the command code from bytes 6-7. It then completes the context stored under that
 * code in _mapContext. A reply only completes a request whose context is present in _mapContext
 * under the same code.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class ViscaSender : UdpSenderBase
    {
            
        /// <summary>
        /// The six-byte reply headers differ only at index 3 (0x41 for error, 0x01 for success),
        /// and OnReceivedBuffer compares the first six bytes of every datagram against them.
        /// </summary>
        private readonly byte[] ErrorReplyData = new byte[] { 0x58, 0x20, 0x00, 0x41, 0x00, 0x00 };
        private readonly byte[] SucceededReplyData = new byte[] { 0x58, 0x20, 0x00, 0x01, 0x00, 0x00 };



        #region Public Methods
        /// <summary>
        /// 获取相机存储器信息
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<SDInfo> GetSDInfo(CancellationToken token)
        {
            //构建请求数据包
            ConstructRequestData(0x33, 0x59, 0x06, new byte[] { 0x01 }, out byte[] data, out short commandCode);
            //发起请求
            RequestContext context = await Request(commandCode, data, token, 3000);
            // The request declares length 6 but carries one payload byte, so ConstructRequestData
            // zero-fills the other five. Any Result other than Succeeded yields null, so a camera
            // error and other failures look the same to the caller.
            if (context.Result == Result.Succeeded)
            {
                // Reply layout read here: byte 10 is the card status cast to the enum, byte 11 the
                // percentage used, and bytes 12-13 the capacity via BitConverter in host byte
                // order, so the reply must be at least 14 bytes long.
                return new SDInfo
                {
                    Status = (SDCardStatus)context.ReplyData[10],
                    PercentInUsed = context.ReplyData[11],
                    Capacity = BitConverter.ToUInt16(context.ReplyData, 12)
                };
            }
            return null;
        }
         
        /// <summary>
        /// 相机时间同步
        /// </summary>
        /// <param name="datetime"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<bool> SetDeviceTime(DateTime datetime, CancellationToken token)
        {
            //构建请求数据包
            ConstructRequestData(0x11, 0x89, 0x06, new byte[] { (byte)datetime.Second, (byte)datetime.Minute, (byte)datetime.Hour, (byte)datetime.Day, (byte)datetime.Month, (byte)(datetime.Year - 1900) }, out byte[] data, out short commandCode);
            //发起请求
            RequestContext context = await Request(commandCode, data, token, 3000);
            // Payload order is second, minute, hour, day, month, then year minus 1900; that year
            // offset must fit in a byte, so only years 1900 through 2155 encode as intended.
            return context.Result == Result.Succeeded;
        }
        /// <summary>
        /// 请求聚焦镜头近侧
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartFocusNear()
        { 
            // Every PTZ wrapper passes speed 4 and the default token, so the caller cannot cancel
            // the wait; it is bounded by the 3000 ms timeout given to Request. A Start sends flag
            // 0x00 and the matching Stop sends 0x01 for the same command.
            return await DoPTZControl(PTZ_CONTROL_COMM.FOCUS_NEAR, true, 4, default);
        }
        /// <summary>
        /// 停止聚焦镜头近侧
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StopFocusNear()
        {
            return await DoPTZControl(PTZ_CONTROL_COMM.FOCUS_NEAR, false, 4, default);
        }
        /// <summary>
        /// 请求聚焦镜头远侧
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartFocusFar()
        {
            return await DoPTZControl(PTZ_CONTROL_COMM.FOCUS_FAR, true, 4, default);
        }
        /// <summary>
        /// 停止聚焦镜头远侧
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StopFocusFar()
        {
            return await DoPTZControl(PTZ_CONTROL_COMM.FOCUS_FAR, false, 4, default);
        }
        /// <summary>
        /// 请求镜头光圈增大
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartIRISOpenning()
        {
            return await DoPTZControl(PTZ_CONTROL_COMM.IRIS_OPEN, true, 4, default);
        }
        /// <summary>
        /// 停止镜头光圈增大
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StopIRISOpenning()
        {
            return await DoPTZControl(PTZ_CONTROL_COMM.IRIS_OPEN, false, 4, default);
        }
        /// <summary>
        /// 请求镜头光圈减小
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartIRISClosing()
        {
            return await DoPTZControl(PTZ_CONTROL_COMM.IRIS_CLOSE, true, 4, default);
        }
        /// <summary>
        /// 停止镜头光圈减小
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StopIRISClosing()
        {
            return await DoPTZControl(PTZ_CONTROL_COMM.IRIS_CLOSE, false, 4, default);
        }
        /// <summary>
        /// 请求变焦镜头加大
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartZoomIn()
        {
            return await DoPTZControl(PTZ_CONTROL_COMM.ZOOM_IN, true, 4, default);
        }
        /// <summary>
        /// 停止变焦镜头加大
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StopZoomIn()
        {
            return await DoPTZControl(PTZ_CONTROL_COMM.ZOOM_IN, false, 4, default);
        }
        /// <summary>
        /// 请求变焦镜头减小
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartZoomOut()
        {
            return await DoPTZControl(PTZ_CONTROL_COMM.ZOOM_OUT, true, 4, default);
        }
        /// <summary>
        /// 停止变焦镜头减小
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StopZoomOut()
        {
            return await DoPTZControl(PTZ_CONTROL_COMM.ZOOM_OUT, false, 4, default);
        }
        /// <summary>
        /// 拍照
        /// </summary>
        /// <returns></returns>
        public async Task<bool> TakePhoto()
        {
            //构建请求数据包
            ConstructRequestData(0x33, 0x81, 0x20, new byte[] { 0x0a, 0x0c }, out byte[] data, out short commandCode);
            //发起请求
            RequestContext context = await Request(commandCode, data, default, 3000);
            // Photo, start recording and stop recording all use main 0x33, sub 0x81 and declared
            // length 0x20, and differ only in the second payload byte (0x0c, 0x0b, 0x0a). Each is
            // zero-padded to 32 data bytes. Replies are matched by main and sub command only, so
            // these three share one command-code key.
            return context.Result == Result.Succeeded;
        }
        /// <summary>
        /// 请求开始录影
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StartRecording()
        {
            //构建请求数据包
            ConstructRequestData(0x33, 0x81, 0x20, new byte[] { 0x0a, 0x0b }, out byte[] data, out short commandCode);
            //发起请求
            RequestContext context = await Request(commandCode, data, default, 3000);
            // Same packet as TakePhoto except payload byte 0x0b.
            return context.Result == Result.Succeeded;
        }
        /// <summary>
        /// 请求停止录影
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StopRecording()
        {
            //构建请求数据包
            ConstructRequestData(0x33, 0x81, 0x20, new byte[] { 0x0a, 0x0a }, out byte[] data, out short commandCode);
            //发起请求
            RequestContext context = await Request(commandCode, data, default, 3000);
            // Same packet as TakePhoto except payload byte 0x0a.
            return context.Result == Result.Succeeded;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// 构建发送数据包
        /// </summary>
        /// <param name="mainCommand"></param>
        /// <param name="subCommand"></param>
        /// <param name="dataLength">数据长度</param>
        /// <param name="data">数据内容</param>
        /// <param name="outData"></param>
        /// <param name="commandCode"></param>
        private static void ConstructRequestData(byte mainCommand, byte subCommand, int dataLength, byte[] data, out byte[] outData, out short commandCode)
        { 
            // Both branches of the conditional give dataLength, so the packet is always a 10-byte
            // header plus dataLength bytes. Bytes 0-5 stay zero, and a shorter payload leaves
            // trailing zeros.
            byte[] currData = new byte[ 10 + (dataLength > (data != null ? data.Length : 0) ? dataLength : dataLength)];
            currData[6] = mainCommand;
            currData[7] = subCommand;
            // Writes dataLength as two big-endian bytes. On a little-endian host, 6 becomes
            // 0x06000000, GetBytes gives {00,00,00,06}, and skipping two copies {00,06} into bytes
            // 8-9.
            Array.Copy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(dataLength)), 2, currData, 8, 2);
            if (data != null && data.Length > 0)
            {
                Buffer.BlockCopy(data, 0, currData, 10, data.Length);
            }
            outData = currData;
            // The key comes from BitConverter over {main, sub}, and OnReceivedBuffer reads reply
            // bytes 6-7 with the same call, so both sides agree whatever the host byte order. On
            // little-endian, 0x22, 0x31 gives 0x3122.
            commandCode = BitConverter.ToInt16(new byte[] { mainCommand, subCommand }, 0);
        }
        /// <summary>
        /// 检测收到的数据是否有效包头
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private static bool CheckIfPackHead(byte[] buffer)
        {
            // Accepts only buffers of at least ten bytes that start with the success header; an
            // error-header packet returns false.
            if (buffer.Length >= 10/* 数据包最小长度 */)
            {
                if (buffer[0] == 0x58
                    && buffer[1] == 0x20
                    && buffer[2] == 0x00
                    && buffer[3] == 0x01
                    && buffer[4] == 0x00
                    && buffer[5] == 0x00)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 字节对比
        /// </summary>
        /// <param name="srcByte"></param>
        /// <param name="dstBytes"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private static bool MatchBytes(byte[] srcByte, byte[] dstBytes, int count)
        {
            // Compares only the first count bytes; both arrays must hold at least count elements.
            for (int i = 0; i < count; i++)
            {
                if (srcByte[i] != dstBytes[i])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 执行PTZ控制
        /// </summary>
        /// <param name="comm"></param>
        /// <param name="bBegin"></param>
        /// <param name="speed"></param>
        /// <param name="token"></param>
        private async Task<bool> DoPTZControl(PTZ_CONTROL_COMM comm, bool bBegin, byte speed, CancellationToken token)
        {
            //构建请求数据包
            ConstructRequestData(0x22, 0x31, 0x03, new byte[] { (byte)comm, (byte)(bBegin ? 0x00 : 0x01), speed }, out byte[] data, out short commandCode);
            //发起请求
            RequestContext context = await Request(commandCode, data, token, 3000);
            // Payload is the PTZ command byte, the start/stop flag and the speed, declared as
            // length 3.
            return context.Result == Result.Succeeded;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// 收到数据包后，会回调此函数
        /// </summary> 
        protected override void OnReceivedBuffer(byte[] buffer)
        {
            //data 是应答包
            if (buffer.Length > 6)
            {
                // Copies the header so it can be compared with the stored success and error
                // headers.
                byte[] headBytes = new byte[6];
                Buffer.BlockCopy(buffer, 0, headBytes, 0, 6);
                //成功应答包
                if (MatchBytes(headBytes, SucceededReplyData, 6))
                {
                    var commandCode = BitConverter.ToInt16(buffer, 6);
                    // A reply with no pending context under its code, or a null entry, is dropped
                    // without effect.
                    if (_mapContext.TryGetValue(commandCode, out RequestContext context) && context != null)
                    {
                        context.ReplyData = buffer;
                        context.Result = Result.Succeeded;
                        // Removing before Set means a duplicate reply for the same code finds no
                        // entry and cannot overwrite ReplyData on a completed context.
                        _mapContext.TryRemove(commandCode, out _);
                        context.Signal.Set();
                    }
                }
                //错误应答包
                else if (MatchBytes(headBytes, ErrorReplyData, 6))
                {
                    var commandCode = BitConverter.ToInt16(buffer, 6);
                    if (_mapContext.TryGetValue(commandCode, out RequestContext context) && context != null)
                    {
                        context.ReplyData = buffer;
                        // Mirrors the success branch but records ErrorFromCamera, which the public
                        // methods turn into false or null.
                        context.Result = Result.ErrorFromCamera;
                        _mapContext.TryRemove(commandCode, out _);
                        context.Signal.Set();
                    }
                }
            } 
        }
        #endregion
    }
}
