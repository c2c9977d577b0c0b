namespace PrireRa.Copters
{
    using PrireRa.FileTransfer;
    using PrireRa.Protocols.MAVLink;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    public partial class EHCopter
    {
        /// <summary>
        /// 机载负载设备
        /// </summary>
        public class LoadDevice
        {
            public string SNCode { get; set; }
            public LoadDeviceState State { get; set; }
            public bool IsTransferred { get; set; }
            public List<SubFirmware> SubFirmwareVersions { get; } = new List<SubFirmware>();
        }

        /// <summary>
        /// 负载从板的固件版本
        /// </summary>
        public class SubFirmware
        {
            public string FirmwareVersion { get; set; }
            public string RCVersion { get; set; }
        }

        public enum LoadDeviceState
        {
            Initialized,
            /// <summary>
            /// 板子已在 CAN 上报了版本
            /// </summary>
            Reported
        }

        /// <summary>
        /// 透传消息类型
        /// </summary>
        public enum WifiMesgType : byte
        {
            SendToCamera
        }

        /// <summary>
        /// 摄像机透传回复(没有此厂家协议时不会触发)
        /// </summary>
        public event EventHandler<CameraTransReplyEventArgs> CameraTransReplied;

        /// <summary>
        /// 相机SD卡总容量/剩余容量(KB), SD卡查询(STORAGE_INFORMATION)时更新
        /// </summary>
        public int CameraSdCardTotalSize { get; protected set; }
        public int CameraSdCardRemainSize { get; protected set; }

        /// <summary>
        /// 转发服务器问飞机Id 的状态文字; 地面站以 CopterIdText + "=" + 飞机Id 回答
        /// </summary>
        private const string CopterIdAsk = CopterIdText + "?";
        private const string CopterIdText = "CopterID";

        /// <summary>
        /// 电池在 MAVLink 上的组件Id(MAV_COMP_ID_BATTERY)
        /// </summary>
        private const byte BatteryComponentId = 180;

        /// <summary>
        /// 转发服务器询问飞机Id(收到状态文字 CopterIdAsk)
        /// </summary>
        public event EventHandler<string> ReceivedGettingCopterId;

        /// <summary>
        /// 告诉转发服务器要连的飞机Id(状态文字 "CopterID=Id"); 没有Id(直连飞机)时不发送
        /// </summary>
        public Task SendCopterIDRequest(string copterId)
        {
            if (string.IsNullOrEmpty(copterId))
            {
                return Task.FromResult(0);
            }
            return InternalCopter.SendAsync(MSG.STATUSTEXT, MavlinkCodec.Payload(w => { w.Write((byte)6); w.Write(MavlinkCodec.Chars(CopterIdText + "=" + copterId, 50)); }));
        }

        /// <summary>
        /// 读电池版本: 向电池组件请求 AUTOPILOT_VERSION(MAV_CMD_REQUEST_MESSAGE), 回复的 flight_sw_version 到达后写入 PowerBattery.BatteryVersion
        /// </summary>
        public async Task RequestBatteryVersion()
        {
            var waiting = InternalCopter.WaitAsync(p => p.MessageId == MSG.AUTOPILOT_VERSION && p.ComponentId == BatteryComponentId, DefaultTimeout);
            await InternalCopter.SendAsync(MSG.COMMAND_LONG, MavlinkCodec.Payload(w =>
            {
                w.Write((float)MSG.AUTOPILOT_VERSION); w.Write(new byte[24]);
                w.Write((ushort)MAV_CMD.REQUEST_MESSAGE); w.Write(InternalCopter.TargetSystem); w.Write(BatteryComponentId); w.Write((byte)0);
            })).ConfigureAwait(false);
            _ = waiting.ContinueWith(t =>
            {
                if (t.Result != null)
                {
                    PowerBattery.BatteryVersion = BitConverter.ToInt32(t.Result.Reader().ReadBytes(20), 16);
                }
            }, TaskScheduler.Default);
        }

        /// <summary>
        /// 读负载版本: MAV_CMD_UAVCAN_GET_NODE_INFO, 飞控为 CAN 上的每块负载板回一条 UAVCAN_NODE_INFO(name 为板子的 SN 码,
        /// 软件版本 major.minor.sw_vcs_commit); 同一 SN 码的几条是这块负载的几块从板. 命令应答后再收到 300 毫秒内不再有新板为止;
        /// 超时或命令不被接受返回 null(未读到)
        /// </summary>
        public async Task<List<LoadDevice>> GetLoadVersionAsync(int millisecondsTimeout)
        {
            var devices = new List<LoadDevice>();
            var last = DateTime.Now;
            EventHandler<MavlinkPacket> collect = (s, p) =>
            {
                if (p.MessageId != MSG.UAVCAN_NODE_INFO)
                {
                    return;
                }
                var r = p.Reader();
                r.ReadBytes(12);
                uint commit = r.ReadUInt32();
                string sn = MavlinkCodec.ReadChars(r, 80);
                r.ReadBytes(18);
                var firmware = new SubFirmware { FirmwareVersion = $"{r.ReadByte()}.{r.ReadByte()}.{commit}" };
                lock (devices)
                {
                    var device = devices.Find(d => d.SNCode == sn);
                    if (device == null)
                    {
                        devices.Add(device = new LoadDevice { SNCode = sn, State = LoadDeviceState.Reported });
                    }
                    device.SubFirmwareVersions.Add(firmware);
                    last = DateTime.Now;
                }
            };
            InternalCopter.PacketReceived += collect;
            try
            {
                if (await InternalCopter.DoCommandWithAckAsync(MAV_CMD.UAVCAN_GET_NODE_INFO, millisecondsTimeout).ConfigureAwait(false) != MAV_RESULT.ACCEPTED)
                {
                    return null;
                }
                lock (devices)
                {
                    last = DateTime.Now;
                }
                while (true)
                {
                    await Task.Delay(100).ConfigureAwait(false);
                    lock (devices)
                    {
                        if (DateTime.Now - last > TimeSpan.FromMilliseconds(300))
                        {
                            return new List<LoadDevice>(devices);
                        }
                    }
                }
            }
            finally
            {
                InternalCopter.PacketReceived -= collect;
            }
        }

        /// <summary>
        /// 读 Bootloader 版本: 向飞控请求 AUTOPILOT_VERSION(MAV_CMD_REQUEST_MESSAGE), 版本在 middleware_sw_version; 超时返回 null
        /// </summary>
        public async Task<uint?> RequestBootLoaderVersionAsync(int millisecondsTimeout)
        {
            var waiting = InternalCopter.WaitAsync(p => p.MessageId == MSG.AUTOPILOT_VERSION && p.ComponentId == InternalCopter.TargetComponent, millisecondsTimeout);
            await InternalCopter.DoCommandAsync(MAV_CMD.REQUEST_MESSAGE, MSG.AUTOPILOT_VERSION).ConfigureAwait(false);
            var reply = await waiting.ConfigureAwait(false);
            return reply == null ? (uint?)null : BitConverter.ToUInt32(reply.Reader().ReadBytes(24), 20);
        }

        /// <summary>
        /// 配对(MAV_CMD_START_RX_PAIR): 飞机先回 IN_PROGRESS, 配好后回最终结果, 这时触发 PairingCompleted
        /// </summary>
        public override async Task StartPairingAsync()
        {
            InternalCopter.ReceivedCommandAck -= PairingAckReceived;
            InternalCopter.ReceivedCommandAck += PairingAckReceived;
            IsPairing = true;
            await CommandAsync(MAV_CMD.START_RX_PAIR).ConfigureAwait(false);
        }

        /// <summary>
        /// 取消配对(COMMAND_CANCEL), 飞机以 CANCELLED 回答配对命令
        /// </summary>
        public override Task StopPairingAsync()
        {
            return InternalCopter.RequestAsync(MSG.COMMAND_CANCEL, MavlinkCodec.Payload(w => { w.Write((ushort)MAV_CMD.START_RX_PAIR); w.Write(InternalCopter.TargetSystem); w.Write(InternalCopter.TargetComponent); }),
                p => p.MessageId == MSG.COMMAND_ACK && p.Reader().ReadUInt16() == (ushort)MAV_CMD.START_RX_PAIR, DefaultTimeout);
        }

        private void PairingAckReceived(object sender, PrireraCopter.CommandAckEventArgs e)
        {
            if (e.Command != MAV_CMD.START_RX_PAIR || e.Result == MAV_RESULT.IN_PROGRESS)
            {
                return;
            }
            InternalCopter.ReceivedCommandAck -= PairingAckReceived;
            IsPairing = false;
            if (e.Result != MAV_RESULT.CANCELLED)
            {
                OnPairingCompleted(new PairingCompletedEventArgs(e.Result == MAV_RESULT.ACCEPTED, 0, 0));
            }
        }

        /// <summary>
        /// 读 Home 点; 超时返回 null
        /// </summary>
        public async Task<IMission> GetHomePositionAsync(int timeoutMilliseconds = DefaultTimeout)
        {
            var waiting = InternalCopter.WaitAsync(p => p.MessageId == MSG.HOME_POSITION, timeoutMilliseconds);
            await InternalCopter.DoCommandAsync(MAV_CMD.GET_HOME_POSITION).ConfigureAwait(false);
            var reply = await waiting.ConfigureAwait(false);
            if (reply == null)
            {
                return null;
            }
            var r = reply.Reader();
            return new Mission { Latitude = r.ReadInt32() / 1e7, Longitude = r.ReadInt32() / 1e7, Altitude = r.ReadInt32() / 1000f };
        }

        /// <summary>
        /// RTK 差分数据(GPS_RTCM_DATA, 每包最多180字节, 分片时 flags 标记; 一个序号最多4片, 更长的数据换下一个序号)
        /// </summary>
        public async Task SendDGPSDataAsync(byte[] data)
        {
            int fragments = (data.Length + 179) / 180;
            for (int i = 0; i < fragments; i++)
            {
                int len = Math.Min(180, data.Length - i * 180);
                var chunk = new byte[180];
                Buffer.BlockCopy(data, i * 180, chunk, 0, len);
                byte flags = (byte)((fragments > 1 ? 1 : 0) | ((i & 3) << 1) | ((_rtcmSeq & 0x1F) << 3));
                await InternalCopter.SendAsync(MSG.GPS_RTCM_DATA, MavlinkCodec.Payload(w => { w.Write(flags); w.Write((byte)len); w.Write(chunk); })).ConfigureAwait(false);
                if ((i & 3) == 3)
                {
                    _rtcmSeq++;
                }
            }
            _rtcmSeq++;
        }

        private int _rtcmSeq;

        public Task OpenLandGear(CancellationTokenSource cts) => CommandAsync(MAV_CMD.AIRFRAME_CONFIGURATION, -1, 0);

        public Task CloseLandGear(CancellationTokenSource cts) => CommandAsync(MAV_CMD.AIRFRAME_CONFIGURATION, -1, 1);

        public Task PauseGuidedAsync() => CommandAsync(MAV_CMD.DO_PAUSE_CONTINUE, 0);

        public Task ContinueGuidedAsync() => CommandAsync(MAV_CMD.DO_PAUSE_CONTINUE, 1);

        /// <summary>
        /// 六面校准: 第0步开始加速度计校准, 之后每步告诉飞机已放好; 飞机用状态文字提示下一步
        /// </summary>
        public Task DoSixSidedCalibrationAsync(int step)
        {
            return step == 0 ? CommandAsync(MAV_CMD.PREFLIGHT_CALIBRATION, 0, 0, 0, 0, 1) : CommandAsync(MAV_CMD.ACCELCAL_VEHICLE_POS, step);
        }
    
        /// <summary>
        /// 相机命令: 拍照(DO_DIGICAM_CONTROL), 开始/停止录像(VIDEO_START/STOP_CAPTURE), 拍照模式(SET_CAMERA_MODE, 随后查状态),
        /// 查状态(REQUEST_CAMERA_CAPTURE_STATUS, 相机回 CAMERA_CAPTURE_STATUS), 设时间(SYSTEM_TIME: ack 为年份-2000, data 为月日时分秒);
        /// 命令的应答作为相机下行: CameraCommand, CameraLength = 0, 接受时 CameraResponse = HasReplied. 其它设置项没有对应的 MAVLink 命令, 不发送
        /// </summary>
        public override async Task DoCameraAsync(byte seq, CameraCommand command, byte ack = 1, byte length = 2, byte[] data = null)
        {
            MAV_RESULT? result;
            switch (command)
            {
                case CameraCommand.PhotoShoot:
                    result = await CameraCommandAsync(NewCameraCommand.Capture).ConfigureAwait(false);
                    break;
                case CameraCommand.StartRecord:
                    result = await CameraCommandAsync(NewCameraCommand.StartRecord).ConfigureAwait(false);
                    break;
                case CameraCommand.StopRecord:
                    result = await CameraCommandAsync(NewCameraCommand.StopRecord).ConfigureAwait(false);
                    break;
                case CameraCommand.SetPhotoCaptureMode:
                    result = await CommandAsync(MAV_CMD.SET_CAMERA_MODE, 0, 0).ConfigureAwait(false);
                    await CommandAsync(MAV_CMD.REQUEST_CAMERA_CAPTURE_STATUS, 1).ConfigureAwait(false);
                    break;
                case CameraCommand.GetCameraStatus:
                    result = await CommandAsync(MAV_CMD.REQUEST_CAMERA_CAPTURE_STATUS, 1).ConfigureAwait(false);
                    break;
                case CameraCommand.SetCameraTime:
                    var time = new DateTime(2000 + ack, data[0], data[1], data[2], data[3], data[4], DateTimeKind.Local).ToUniversalTime();
                    await InternalCopter.SendAsync(MSG.SYSTEM_TIME, MavlinkCodec.Payload(w =>
                    {
                        w.Write((ulong)((time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks / 10)); w.Write(0u);
                    })).ConfigureAwait(false);
                    return;
                default:
                    return;
            }
            CameraCommand = command;
            CameraLength = 0;
            CameraResponse = result == MAV_RESULT.ACCEPTED ? CameraResponseType.HasReplied : CameraResponseType.Default;
            OnCameraReplied();
        }

        /// <summary>
        /// 相机状态(CAMERA_CAPTURE_STATUS): 录像中, 没有剩余容量为SD卡错误, 空闲为就绪
        /// </summary>
        private void OnCameraCaptureStatus(MavlinkPacket packet)
        {
            var r = packet.Reader();
            r.ReadBytes(12);
            float available = r.ReadSingle();
            byte image = r.ReadByte(), video = r.ReadByte();
            CameraStatus = video == 1 ? CameraStatusType.CAMERA_STATUS_VIDEO_RECORDING : available <= 0 ? CameraStatusType.CAMERA_STATUS_ERROR : image == 0 ? CameraStatusType.Ready : CameraStatusType.Default;
            OnCameraReplied();
        }

        /// <summary>
        /// SD卡查询(GET_RAW_RW_STATE): REQUEST_STORAGE_INFORMATION, 相机回 STORAGE_INFORMATION(MiB), 卡就绪(status 2)为成功; 其它为拍照/录像命令
        /// </summary>
        public override async Task<DoCameraCommandResult> DoNewCameraCommandAsync(byte seq, NewCameraCommand command, byte uvCode = 0)
        {
            if (command == NewCameraCommand.GET_RAW_RW_STATE)
            {
                var waiting = InternalCopter.WaitAsync(p => p.MessageId == MSG.STORAGE_INFORMATION, DefaultTimeout);
                await InternalCopter.DoCommandAsync(MAV_CMD.REQUEST_STORAGE_INFORMATION, 0, 1).ConfigureAwait(false);
                var reply = await waiting.ConfigureAwait(false);
                if (reply == null)
                {
                    return DoCameraCommandResult.Failed;
                }
                var r = reply.Reader();
                r.ReadUInt32();
                float total = r.ReadSingle();
                r.ReadSingle();
                float available = r.ReadSingle();
                r.ReadBytes(10);
                CameraSdCardTotalSize = (int)(total * 1024);
                CameraSdCardRemainSize = (int)(available * 1024);
                return r.ReadByte() == 2 ? DoCameraCommandResult.Successful : DoCameraCommandResult.Failed;
            }
            return await CameraCommandAsync(command).ConfigureAwait(false) == MAV_RESULT.ACCEPTED ? DoCameraCommandResult.Successful : DoCameraCommandResult.Failed;
        }

        /// <summary>
        /// 球机云台校准: 经 CAN 透传发给球机的负载板(CAN Id 112, 子命令 4, data[2] 为是否经转接板控制), 板子校准完后以同一 Id 回
        /// data[1] = 4, data[2] = 1 成功 / 0 失败; 30 秒没有回复为失败
        /// </summary>
        public async Task<bool> CalibrateBallPTZ(bool isTransferred)
        {
            var reply = await GetCANDataAsync(112, new byte[] { 0, 4, (byte)(isTransferred ? 1 : 0), 0, 0, 0, 0, 0 }, 8, 30000).ConfigureAwait(false);
            return reply != null && reply[1] == 4 && reply[2] == 1;
        }

        private Task<MAV_RESULT?> CameraCommandAsync(NewCameraCommand command)
        {
            switch (command)
            {
                case NewCameraCommand.Capture:
                    return CommandAsync(MAV_CMD.DO_DIGICAM_CONTROL, 0, 0, 0, 0, 1);
                case NewCameraCommand.StartRecord:
                    return CommandAsync(MAV_CMD.VIDEO_START_CAPTURE);
                case NewCameraCommand.StopRecord:
                    return CommandAsync(MAV_CMD.VIDEO_STOP_CAPTURE);
                default:
                    return Task.FromResult<MAV_RESULT?>(null);
            }
        }

        public override void StartCalibratingCompass() => _ = CommandAsync(MAV_CMD.DO_START_MAG_CAL);

        public override void StopCalibratingCompass() => _ = CommandAsync(MAV_CMD.DO_CANCEL_MAG_CAL);
    
        /// <summary>
        /// 负载透传(CAN_FRAME): 命令字作 CAN Id, 数据按8字节一帧发出; 回复是负载板以同一 Id 回的帧数据; 超时返回 null
        /// </summary>
        public override async Task<byte[]> GetCANDataAsync(byte cmd, byte[] data, int dataLen, int millisecondsTimeout = 10000)
        {
            var waiting = InternalCopter.WaitAsync(p => p.MessageId == MSG.CAN_FRAME && p.Reader().ReadUInt32() == cmd, millisecondsTimeout);
            int offset = 0;
            do
            {
                int len = Math.Min(8, dataLen - offset);
                var frame = new byte[8];
                Buffer.BlockCopy(data, offset, frame, 0, len);
                await InternalCopter.SendAsync(MSG.CAN_FRAME, MavlinkCodec.Payload(w =>
                {
                    w.Write((uint)cmd); w.Write(InternalCopter.TargetSystem); w.Write(InternalCopter.TargetComponent);
                    w.Write((byte)0); w.Write((byte)len); w.Write(frame);
                })).ConfigureAwait(false);
                offset += len;
            }
            while (offset < dataLen);

            var reply = await waiting.ConfigureAwait(false);
            if (reply == null)
            {
                return null;
            }
            var r = reply.Reader();
            r.ReadBytes(7);
            return r.ReadBytes(Math.Min(8, (int)r.ReadByte()));
        }

        #region 文件传输(MAVLink FTP)

        private CancellationTokenSource _ctsFileSending;

        public void CancelFileSending() => _ctsFileSending?.Cancel();

        /// <summary>
        /// 用 FILE_TRANSFER_PROTOCOL 把文件写到飞机的 /{type}{扩展名}: CreateFile, 逐块 WriteFile, TerminateSession
        /// </summary>
        public Task<FileTransferResult> SendFileAsync(FileType type, string filename, int millisecondsTimeout, IProgress<ProgressReport> progress)
            => SendFileAsync("/" + type + Path.GetExtension(filename), File.ReadAllBytes(filename), 0, 0, millisecondsTimeout, progress);

        /// <summary>
        /// OTA 升级包: 合并文件依次含 boardNum 块板子固件(长度见 fileSizes), 各块用 FILE_TRANSFER_PROTOCOL 写到 /OTAUpdateFile/{SN}/{板号}{扩展名}
        /// </summary>
        public async Task<FileTransferResult> SendOTAFileAsync(string filename, ushort boardNum, string snCode, int[] fileSizes, int millisecondsTimeout, IProgress<ProgressReport> progress)
        {
            var data = File.ReadAllBytes(filename);
            var result = FileTransferResult.Succeeded;
            for (int i = 0, done = 0; i < boardNum && result == FileTransferResult.Succeeded; done += fileSizes[i++])
            {
                var part = new byte[fileSizes[i]];
                Buffer.BlockCopy(data, done, part, 0, part.Length);
                result = await SendFileAsync($"/{FileType.OTAUpdateFile}/{snCode}/{i + 1}{Path.GetExtension(filename)}", part, done, data.Length, millisecondsTimeout, progress).ConfigureAwait(false);
            }
            return result;
        }

        private async Task<FileTransferResult> SendFileAsync(string path, byte[] data, int done, int total, int millisecondsTimeout, IProgress<ProgressReport> progress)
        {
            _ctsFileSending = new CancellationTokenSource();
            var token = _ctsFileSending.Token;
            var deadline = DateTime.Now.AddMilliseconds(millisecondsTimeout);
            ushort seq = 0;
            byte session = 0;
            Func<byte, uint, byte[], Task<MavlinkPacket>> request = async (opcode, offset, bytes) =>
            {
                seq++;
                var payload = MavlinkCodec.Payload(w =>
                {
                    w.Write((byte)0); w.Write(InternalCopter.TargetSystem); w.Write(InternalCopter.TargetComponent);
                    w.Write(seq); w.Write(session); w.Write(opcode); w.Write((byte)bytes.Length); w.Write((byte)0); w.Write((byte)0); w.Write((byte)0);
                    w.Write(offset); w.Write(bytes); w.Write(new byte[239 - bytes.Length]);
                });
                ushort reply = (ushort)(seq + 1);
                for (int i = 0; i < Retries && !token.IsCancellationRequested && DateTime.Now < deadline; i++)
                {
                    var p = await InternalCopter.RequestAsync(MSG.FILE_TRANSFER_PROTOCOL, payload, x => x.MessageId == MSG.FILE_TRANSFER_PROTOCOL && BitConverter.ToUInt16(x.Payload, 3) == reply, 1000, token).ConfigureAwait(false);
                    if (p != null)
                    {
                        seq = reply;
                        return p;
                    }
                }
                return null;
            };

            var ack = await request(6, 0, Encoding.ASCII.GetBytes(path)).ConfigureAwait(false);
            for (uint offset = 0; ack != null && ack.Payload[6] == 128 && offset < data.Length; offset += 239)
            {
                session = ack.Payload[5];
                var chunk = new byte[Math.Min(239, data.Length - offset)];
                Buffer.BlockCopy(data, (int)offset, chunk, 0, chunk.Length);
                ack = await request(7, offset, chunk).ConfigureAwait(false);
                progress?.Report(new ProgressReport { Current = done + (int)offset + chunk.Length, Total = total > 0 ? total : data.Length });
            }
            if (ack != null && ack.Payload[6] == 128)
            {
                ack = await request(1, 0, new byte[0]).ConfigureAwait(false);
            }
            if (token.IsCancellationRequested)
            {
                return FileTransferResult.Canceled;
            }
            if (ack == null)
            {
                return FileTransferResult.Timeout;
            }
            return ack.Payload[6] == 128 ? FileTransferResult.Succeeded : FileTransferResult.Failed_UnkownError;
        }

        #endregion
    }
}
