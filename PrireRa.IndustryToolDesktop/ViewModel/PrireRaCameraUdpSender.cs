/*
 * Defines the one-byte command codes exchanged with the camera and turns UDP replies into status
 * events and request completions. Each datagram whose length equals header plus packet struct plus
 * CRC is unpacked: the struct bytes after the header are marshalled into a MavLinkPacketForCamera,
 * whose first data byte is read as the command code. Status bytes from the packet are raised
 * through ReceivedHeartbeat for every such datagram. Then the byte at offset 2 of the raw datagram
 * is used as an id to look up a pending RequestContext in _mapContext, which is completed and
 * removed unless the camera reports it is still acting. Datagrams of any other length are ignored.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Backed by byte so a code maps one-to-one onto Data[0] of a reply; the values jump from 28 to
    /// 50.
    /// </summary>
    public enum CMDTYPE:byte
    {
        /// <summary>
        /// 雾化
        /// </summary>
        Atomizer  =1    ,
        /// <summary>
        /// 拍照
        /// </summary>
        CaptureImag = 2,

        /// <summary>
        /// 电磁炮
        /// </summary>
        Em_Shooting =3   ,
        /// <summary>
        /// 变焦（1 缩小, 2 放大）
        /// </summary>
        Ptz = 4,
        /// <summary>
        /// 开启关闭记录
        /// </summary>
        StartRecord  =5 ,
        /// <summary>
        /// 格式化
        /// </summary>
        Format =6       ,
        /// <summary>
        /// 获取固件版本
        /// </summary>
        GetFirmVer =7   ,
        /// <summary>
        /// 获取图像配置参数
        /// </summary>
        GetImageConfig =8   ,
        /// <summary>
        /// 获取sd卡剩余空间
        /// </summary>
        GetSDFreeSpace=9    ,
        /// <summary>
        /// 获取sd总空间
        /// </summary>
        GetSDTotalSpace=10  ,
        /// <summary>
        /// 热成像参数配置
        /// </summary>
        HeatConfig=11   ,
        /// <summary>
        /// 可见光参数配置
        /// </summary>
        VisibleConfig =12,
        /// <summary>
        /// 关闭相机（暂时未使用）
        /// </summary>
        Close = 13,
        /// <summary>
        ///  可见光自动配置参数
        /// </summary>
        VisibleAutoConfig  = 14,
        /// <summary>
        /// 红外自动配置图像
        /// </summary>
        HeatAutoConfig  = 15,
        /// <summary>
        /// WBid切换
        /// </summary>
        /// <summary>
        /// 视频码率配置
        /// </summary>
        VedioConfig = 16,
        WBIDCmdType = 17,
        /// <summary>
        /// 局部放大
        /// </summary>
        PartialEnlargement=18 ,
        /// <summary>
        /// 开关机
        /// </summary>
        Power =19,
        /// <summary>
        /// 水表开始记录
        /// </summary>
        Waterdemeter = 20,
        /// <summary>
        /// 设置照片水印参数
        /// </summary>
        WaterLableSet = 21,
        /// <summary>
        /// 照片色彩
        /// </summary>
        SetPhotoColour = 22,
        /// <summary>
        /// 照片码率与质量
        /// </summary>
        SetPhotoConfig = 23,
        /// <summary>
        /// 录像水印使能
        /// </summary>
        RecordWaterMarkSwitch = 24,
        /// <summary>
        /// 同步时间
        /// </summary>
        SyncTime = 25,
        /// <summary>
        /// 固件升级
        /// </summary>
        FirmUpdate = 26,
        /// <summary>
        /// 填充模式
        /// </summary>
        FillingMode=27,
        /// <summary>
        /// 填充系数
        /// </summary>
        FillingFactor = 28,
        /// <summary>
        /// 电子设备—光学变焦
        /// </summary>
        OpticalZoom=50,
        /// <summary>
        /// 电子设备-聚焦
        /// </summary>
        Focus =51,
        /// <summary>
        /// 热成像参数配置2
        /// </summary>
        HeatConfig2 = 52,
        /// <summary>
        /// 可见光参数配置2
        /// </summary>
        VisibleConfig2 = 53,
        /// <summary>
        /// 拉取视频传输
        /// </summary>
        PullVideoStart=54,
        /// <summary>
        /// 关闭视频传输
        /// </summary>
        PullVideoStop=55,
        BIT_INIT = 56,
        //电子设备---设置补光灯状态
        SetSupplementLightState = 57,
    }


    public class PrireRaCameraUdpSender : UdpSenderBase
    {
        /// <summary>
        /// Exact datagram length accepted by OnReceivedBuffer; for example, with a 30-byte struct
        /// it is 6 + 30 + 2 = 38.
        /// </summary>
        private readonly int _packetRightSize;
        /// <summary>
        /// One buffer reused by every OnReceivedBuffer call, so each accepted datagram overwrites
        /// the previous struct bytes before they are marshalled.
        /// </summary>
        private readonly byte[] _bufferMavlink;
        private readonly int _mavlinkPacketSize;
        /// <summary>
        /// Only the length of this array is used here, to size the trailer that is skipped when
        /// copying.
        /// </summary>
        private readonly byte[] _packetCRC;//全称：CyclicRedundancy Check）
        /// <summary>
        /// Only its length is used here: it gives the offset where the struct bytes start; received
        /// header bytes are not compared against it.
        /// </summary>
        private readonly byte[] _packetHead;

        public event EventHandler<PrireRaUdpCameraStatusEventArgs> ReceivedHeartbeat;

        public PrireRaCameraUdpSender()
        {
            _packetCRC = new byte[2] { 0xCC, 0xCC };
            _packetHead = new byte[] { 0x19, 0x00, 0x00, 0xff, 0xbe, 0xbb };
            // Marshal.SizeOf gives the unmanaged size of the struct, which must match the bytes
            // the camera sends between header and CRC.
            _mavlinkPacketSize = Marshal.SizeOf(typeof(MavLinkPacketForCamera));
            _packetRightSize = _packetHead.Length + _mavlinkPacketSize + _packetCRC.Length;
            _bufferMavlink = new byte[_mavlinkPacketSize];
            
        }

        protected override void OnReceivedBuffer(byte[] data)
        {
            if (data.Length == _packetRightSize)
            {

                // Copies only the struct region, skipping the leading header bytes and leaving out
                // the trailing CRC bytes.
                Array.Copy(data, _packetHead.Length, _bufferMavlink, 0, _mavlinkPacketSize);
                var MavLinkPacketForCamera = BytesToStruct<MavLinkPacketForCamera>(_bufferMavlink);

                var cmd = (CMDTYPE)MavLinkPacketForCamera.Data[0];
                bool isSuccess;
                // For these commands the status byte Data[1] is not consulted; the reply always
                // counts as a success.
                if(cmd==CMDTYPE.GetFirmVer|| cmd == CMDTYPE.GetImageConfig || cmd == CMDTYPE.GetSDFreeSpace || cmd == CMDTYPE.GetSDTotalSpace || cmd == CMDTYPE.FirmUpdate)
                {
                    isSuccess = true;
                }                
                else
                {
                    // For every other command, Data[1] equal to 0 means success and any non-zero
                    // value means failure.
                    isSuccess = MavLinkPacketForCamera.Data[1] == 0;
                }

                // Data[5] and Data[6] count as true only when equal to 1; any other value reads as
                // false.
                var isActing = MavLinkPacketForCamera.Data[5] == 1;
                var isRecording = MavLinkPacketForCamera.Data[6] == 1;
                var sdState = (SDState)MavLinkPacketForCamera.Data[7];
                var udpCameraStatus = new PrireRaUdpCameraStatusEventArgs
                {
                    IsRecording = isRecording,
                    SDState = sdState,
                    IsActing = isActing,
                    Cmd=cmd
                };
                // Raised for each correctly sized datagram, before and regardless of whether it
                // matches a pending request.
                ReceivedHeartbeat?.Invoke(this, udpCameraStatus);

                // Taken from the raw datagram, inside the header region, not from the marshalled
                // struct.
                var id = data[2];

                if (_mapContext.TryGetValue(id, out RequestContext context)&& context!=null)
                {
                    // A SyncTime reply is treated as a time sync only when byte 10 of the original
                    // request was 1; such a reply completes the request even while acting and
                    // counts as success whatever Data[1] holds.
                    var isTimeSync = cmd == CMDTYPE.SyncTime && context.RequestData[10] == 1;
                    // While the camera reports acting, other replies leave the context pending, so
                    // a later datagram with the same id can still complete it.
                    if (!isActing | isTimeSync)
                    {
                        // Reply data and result are stored before the signal is set, so a waiter
                        // woken by it sees both.
                        context.ReplyData = MavLinkPacketForCamera.Data;
                        if (isSuccess || isTimeSync)
                        {
                            context.Result = Result.Succeeded;
                        }
                        else
                        {
                            context.Result = Result.Failed;
                        }

                         context.Signal.Set();
                        RequestContext rc;
                        // Removing the entry stops a later datagram with the same id from
                        // overwriting a context that is already completed.
                        _mapContext.TryRemove(id, out rc);
                    }
                }
            }
        }
    }

    public class PrireRaUdpCameraStatusEventArgs:EventArgs
    {
        public bool IsRecording { get; set; }
        public SDState SDState { get; set; }
        public CMDTYPE Cmd { get; set; }
        public bool IsActing { get; set; }
    }
}
