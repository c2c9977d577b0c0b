namespace PrireRa.Copters
{
    using PrireRa.Communication;
    using PrireRa.Geography;
    using PrireRa.Protocols.MAVLink;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// 通过 MAVLink(ArduPilot) 与飞机通讯的飞机
    /// </summary>
    public partial class EHCopter : CopterImplSharedPart
    {
        private const int DefaultTimeout = 3000;
        private const int Retries = 3;
        private readonly bool _autoSendHeartbeat;
        private readonly bool _autoRequestData;
        private CancellationTokenSource _cts;
        private DateTime _lastHeartbeat;

        public EHCopter(IConnection connection, bool autoSendHeartbeat = true, bool autoRequestData = true) : base(connection)
        {
            _autoSendHeartbeat = autoSendHeartbeat;
            _autoRequestData = autoRequestData;
            InternalCopter = new PrireraCopter(connection);
        }

        /// <summary>
        /// MAVLink 端点
        /// </summary>
        public PrireraCopter InternalCopter { get; private set; }

        #region 连接

        public override async Task ConnectAsync(AdaptationType type = AdaptationType.PRIRERA)
        {
            if (InternalCopter.Connection != Connection)
            {
                InternalCopter = new PrireraCopter(Connection);
            }
            if (!Connection.IsOpen)
            {
                await Connection.OpenAsync().ConfigureAwait(false);
            }
            InternalCopter.PacketReceived -= InternalCopter_PacketReceived;
            InternalCopter.PacketReceived += InternalCopter_PacketReceived;
            InternalCopter.Start();
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            if (_autoSendHeartbeat)
            {
                var token = _cts.Token;
                _ = Task.Run(() => SendHeartbeatLoopAsync(token));
            }
            IsConnected = true;
            if (_autoRequestData)
            {
                await GetCopterDataAsync().ConfigureAwait(false);
            }
        }

        public override Task DisconnectAsync()
        {
            _cts?.Cancel();
            InternalCopter.Stop();
            InternalCopter.PacketReceived -= InternalCopter_PacketReceived;
            Connection.Close();
            return base.DisconnectAsync();
        }

        private async Task SendHeartbeatLoopAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    // 地面站心跳: type=GCS(6), autopilot=INVALID(8), state=ACTIVE(4)
                    await InternalCopter.SendAsync(MSG.HEARTBEAT, MavlinkCodec.Payload(w => { w.Write(0u); w.Write((byte)6); w.Write((byte)8); w.Write((byte)0); w.Write((byte)4); w.Write((byte)3); })).ConfigureAwait(false);
                    if (IsAbsolutelyConnected && DateTime.Now - _lastHeartbeat > TimeSpan.FromSeconds(3))
                    {
                        IsAbsolutelyConnected = false;
                    }
                    await Task.Delay(1000, token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception)
                {
                    await Task.Delay(1000).ConfigureAwait(false);
                }
            }
        }

        public override Task GetCopterDataAsync() => RequestDataStreamAsync(0, 4, true);

        public override Task StopAllCopterDataAsync() => RequestDataStreamAsync(0, 0, false);

        public override Task RequestSpecialDataAsync(byte datastreamid, byte rate) => RequestDataStreamAsync(datastreamid, rate, rate > 0);

        private Task RequestDataStreamAsync(byte streamId, ushort rate, bool start)
        {
            return InternalCopter.SendAsync(MSG.REQUEST_DATA_STREAM, MavlinkCodec.Payload(w =>
            {
                w.Write(rate); w.Write(InternalCopter.TargetSystem); w.Write(InternalCopter.TargetComponent); w.Write(streamId); w.Write((byte)(start ? 1 : 0));
            }));
        }

        #endregion

        #region 遥测

        private void InternalCopter_PacketReceived(object sender, MavlinkPacket packet)
        {
            if (packet.SystemId == PrireraCopter.GcsSystemId)
            {
                return;
            }
            var r = packet.Reader();
            switch (packet.MessageId)
            {
                case MSG.HEARTBEAT:
                    uint customMode = r.ReadUInt32();
                    byte type = r.ReadByte();
                    if (r.ReadByte() == 8)
                    {
                        // autopilot=INVALID: 不是飞控(相机, 云台, 机载电脑…)的心跳
                        break;
                    }
                    byte baseMode = r.ReadByte();
                    InternalCopter.TargetSystem = packet.SystemId;
                    InternalCopter.TargetComponent = packet.ComponentId;
                    _lastHeartbeat = DateTime.Now;
                    ApType = type == 1 ? ApType.FixedWing : type == 4 ? ApType.Helicopter : ApType.QuadRotor;
                    // 机型: 同一 MAV_TYPE, 不明厂家的多旋翼为 X8_UNKNOWN
                    CopterType = type == 1 ? PrireRaCopterType.FixedWing : type == 4 ? PrireRaCopterType.Helicopter : PrireRaCopterType.X8_UNKNOWN;
                    Mode = (FlightMode)(customMode + (ApType == ApType.FixedWing ? 500 : ApType == ApType.Helicopter ? 600 : 0));
                    IsUnlocked = (baseMode & MAV_MODE_FLAG.SAFETY_ARMED) != 0;
                    ArmState = IsUnlocked ? ArmStateType.ARM_NORMAL : ArmStateType.DISARMED;
                    State = !IsUnlocked ? CopterState.Locked : Enum.IsDefined(typeof(CopterState), (int)Mode) ? (CopterState)(int)Mode : CopterState.Unknown;
                    IsTakingOff = State == CopterState.TakeOff;
                    HeartbeatCount++;
                    IsAbsolutelyConnected = true;
                    OnHeartbeatReceived();
                    _ = EnsureChannelsSetAsync();
                    if (FirmwareVersion == null)
                    {
                        // 固件版本: 飞控的 AUTOPILOT_VERSION, 每个心跳请求一次直到收到
                        _ = InternalCopter.DoCommandAsync(MAV_CMD.REQUEST_MESSAGE, MSG.AUTOPILOT_VERSION);
                    }
                    break;
                case MSG.AUTOPILOT_VERSION:
                    if (packet.ComponentId == InternalCopter.TargetComponent)
                    {
                        r.ReadBytes(16);
                        FirmwareVersion = r.ReadUInt32();
                    }
                    break;
                case MSG.SYS_STATUS:
                    uint present = r.ReadUInt32(), enabled = r.ReadUInt32(), health = r.ReadUInt32();
                    r.ReadUInt16();
                    PowerBattery.Voltage = r.ReadUInt16() / 1000f;
                    PowerBattery.Current = r.ReadInt16() / 100f;
                    r.ReadBytes(12);
                    PowerBattery.BatteryPer = (byte)Math.Max((sbyte)0, r.ReadSByte());
                    Func<uint, bool> bad = bit => (present & enabled & bit) != 0 && (health & bit) == 0;
                    OnSystemStatusReceived(new SystemStatusReceivedEventArgs(bad(32), bad(1), bad(2), bad(4), bad(8)));
                    OnDataStreamReceived();
                    break;
                case MSG.GPS_RAW_INT:
                    r.ReadBytes(16);
                    var gps = GPSs[GPSIndexInUsed];
                    gps.Elevation = r.ReadInt32() / 1000f;
                    gps.GpsHdop = r.ReadUInt16() / 100f;
                    r.ReadBytes(6);
                    gps.GpsFixType = (GpsFixType)r.ReadByte();
                    gps.SatCount = r.ReadByte();
                    IsGpsAccurate = gps.GpsFixType >= GpsFixType.Fix3D;
                    break;
                case MSG.ATTITUDE:
                    r.ReadUInt32();
                    Roll = (float)(r.ReadSingle() * 180 / Math.PI);
                    Pitch = (float)(r.ReadSingle() * 180 / Math.PI);
                    Yaw = (float)(r.ReadSingle() * 180 / Math.PI);
                    OnAttitudeChanged();
                    break;
                case MSG.GLOBAL_POSITION_INT:
                    r.ReadUInt32();
                    Latitude = r.ReadInt32() / 1e7;
                    Longitude = r.ReadInt32() / 1e7;
                    r.ReadInt32();
                    Altitude = r.ReadInt32() / 1000f;
                    r.ReadBytes(6);
                    Heading = (short)(r.ReadUInt16() / 100);
                    if (TakeOffPoint != null)
                    {
                        FlightDistance2D = GeographyUtils.CalcDistance2D(TakeOffPoint, this);
                        FlightDistance = GeographyUtils.CalcDistance(TakeOffPoint, this);
                    }
                    OnLocationChanged();
                    OnAltitudeChanged();
                    break;
                case MSG.VFR_HUD:
                    AirSpeed = r.ReadSingle();
                    GroundSpeed = r.ReadSingle();
                    r.ReadSingle();
                    ClimbSpeed = r.ReadSingle();
                    break;
                case MSG.RC_CHANNELS:
                    r.ReadUInt32();
                    Channel1 = r.ReadUInt16(); Channel2 = r.ReadUInt16(); Channel3 = r.ReadUInt16(); Channel4 = r.ReadUInt16();
                    Channel5 = r.ReadUInt16(); Channel6 = r.ReadUInt16(); Channel7 = r.ReadUInt16(); Channel8 = r.ReadUInt16();
                    break;
                case MSG.MISSION_CURRENT:
                    CurrentMissionSeq = r.ReadUInt16();
                    break;
                case MSG.STATUSTEXT:
                    r.ReadByte();
                    StatusText = MavlinkCodec.ReadChars(r, 50);
                    OnGotLogData();
                    if (StatusText == CopterIdAsk)
                    {
                        ReceivedGettingCopterId?.Invoke(this, StatusText);
                    }
                    break;
                case MSG.RAW_IMU:
                    r.ReadUInt64();
                    AccX = r.ReadInt16(); AccY = r.ReadInt16(); AccZ = r.ReadInt16();
                    r.ReadBytes(6);
                    MagX = r.ReadInt16(); MagY = r.ReadInt16(); MagZ = r.ReadInt16();
                    OnSensorDataReceived();
                    break;
                case MSG.SCALED_IMU2:
                    r.ReadUInt32();
                    AccX2 = r.ReadInt16(); AccY2 = r.ReadInt16(); AccZ2 = r.ReadInt16();
                    r.ReadBytes(6);
                    MagX2 = r.ReadInt16(); MagY2 = r.ReadInt16(); MagZ2 = r.ReadInt16();
                    OnScaleImu2Received();
                    break;
                case MSG.SENSOR_OFFSETS:
                    r.ReadBytes(36);
                    MagOftX = r.ReadInt16(); MagOftY = r.ReadInt16(); MagOftZ = r.ReadInt16();
                    OnSensorOffsetsReceived();
                    break;
                case MSG.HOME_POSITION:
                    HomeLocation = new EHLocation(r.ReadInt32() / 1e7, r.ReadInt32() / 1e7, r.ReadInt32() / 1000f);
                    break;
                case MSG.CAMERA_CAPTURE_STATUS:
                    OnCameraCaptureStatus(packet);
                    break;
            }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 发命令(最多重试3次)并等应答
        /// </summary>
        private async Task<MAV_RESULT?> CommandAsync(MAV_CMD command, float p1 = 0, float p2 = 0, float p3 = 0, float p4 = 0, float p5 = 0, float p6 = 0, float p7 = 0)
        {
            for (int i = 0; i < Retries; i++)
            {
                var result = await InternalCopter.DoCommandWithAckAsync(command, DefaultTimeout, p1, p2, p3, p4, p5, p6, p7).ConfigureAwait(false);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        public async Task<bool> SetModeAsync(FlightMode mode, int millisecondsTimeout = DefaultTimeout)
        {
            var result = await InternalCopter.DoCommandWithAckAsync(MAV_CMD.DO_SET_MODE, millisecondsTimeout, MAV_MODE_FLAG.CUSTOM_MODE_ENABLED, (int)mode % 100).ConfigureAwait(false);
            return result == MAV_RESULT.ACCEPTED;
        }

        public override async Task UnlockAsync()
        {
            await EnsureChannelsSetAsync().ConfigureAwait(false);
            await CommandAsync(MAV_CMD.COMPONENT_ARM_DISARM, 1).ConfigureAwait(false);
        }

        public override Task LockAsync() => CommandAsync(MAV_CMD.COMPONENT_ARM_DISARM, 0);

        public override async Task<bool> TakeOffAsync(float alt = 10f)
        {
            if (Mode != FlightMode.GUIDED && !await SetModeAsync(FlightMode.GUIDED).ConfigureAwait(false))
            {
                return false;
            }
            TakeOffPoint = new EHLocation(Latitude, Longitude, Altitude);
            return await CommandAsync(MAV_CMD.NAV_TAKEOFF, 0, 0, 0, 0, 0, 0, alt).ConfigureAwait(false) == MAV_RESULT.ACCEPTED;
        }

        public override Task LandAsync() => CommandAsync(MAV_CMD.NAV_LAND);

        public override Task ReturnToLaunchAsync() => CommandAsync(MAV_CMD.NAV_RETURN_TO_LAUNCH);

        public override Task HoverAsync() => SetModeAsync(FlightMode.LOITER);

        public override Task FloatAsync() => SetModeAsync(FlightMode.ALT_HOLD);

        /// <summary>
        /// 执行航线: 地面上已解锁时发 MISSION_START, 否则切到 AUTO
        /// </summary>
        public override Task AutoAsync() => IsUnlocked && OnTheGround ? CommandAsync(MAV_CMD.MISSION_START) : SetModeAsync(FlightMode.AUTO);

        public override Task CircleAsync() => SetModeAsync(FlightMode.CIRCLE);

        /// <summary>
        /// 绕圈飞行(CircelSimpleAction): 半径(厘米)与角速度(度/秒)写入 CIRCLE_RADIUS/CIRCLE_RATE 后切 Circle 模式;
        /// ArduCopter 的圆心由飞机进入该模式时的位置定出, 协议里没有带圆心的命令, lat/lng 不下发
        /// </summary>
        public async Task CircleAsync(double lat, double lng, uint radiusCm, short rate)
        {
            await SetParamAsync("CIRCLE_RADIUS", radiusCm).ConfigureAwait(false);
            await SetParamAsync("CIRCLE_RATE", rate).ConfigureAwait(false);
            await SetModeAsync(FlightMode.CIRCLE).ConfigureAwait(false);
        }

        public override async Task StartEmergencyHoverAsync()
        {
            await SetModeAsync(FlightMode.BRAKE).ConfigureAwait(false);
            await base.StartEmergencyHoverAsync().ConfigureAwait(false);
        }

        public override Task RebootAsync(bool bootloaderMode = false) => CommandAsync(MAV_CMD.PREFLIGHT_REBOOT_SHUTDOWN, bootloaderMode ? 3 : 1);

        /// <summary>
        /// 引导模式飞往某点(ArduPilot: MISSION_ITEM_INT, current=2)
        /// </summary>
        public override async Task FlyToAsync(double lat, double lng, float alt)
        {
            if (Mode != FlightMode.GUIDED && !await SetModeAsync(FlightMode.GUIDED).ConfigureAwait(false))
            {
                return;
            }
            var item = new Mission { Command = FlightCommand.Waypoint, Latitude = lat, Longitude = lng, Altitude = alt };
            await InternalCopter.RequestAsync(MSG.MISSION_ITEM_INT, MissionItemPayload(item, 2), p => p.MessageId == MSG.MISSION_ACK, DefaultTimeout).ConfigureAwait(false);
        }

        public override Task SetChannelsAsyncInner(ushort? channel1 = null, ushort? channel2 = null, ushort? channel3 = null, ushort? channel4 = null, ushort? channel5 = null, ushort? channel6 = null, ushort? channel7 = null, ushort? channel8 = null, ushort? channel9 = null, ushort? channel10 = null, ushort? channel11 = null, ushort? channel12 = null, ushort? channel13 = null, ushort? channel14 = null, ushort? channel15 = null, ushort? channel16 = null)
        {
            // RC_CHANNELS_OVERRIDE: 0 交还遥控器, UINT16_MAX 不改
            return InternalCopter.SendAsync(MSG.RC_CHANNELS_OVERRIDE, MavlinkCodec.Payload(w =>
            {
                foreach (var ch in new[] { channel1, channel2, channel3, channel4, channel5, channel6, channel7, channel8 })
                {
                    w.Write(ch ?? ushort.MaxValue);
                }
                w.Write(InternalCopter.TargetSystem);
                w.Write(InternalCopter.TargetComponent);
            }));
        }

        #endregion

        #region 参数

        private static bool IsParam(MavlinkPacket p, string name)
        {
            if (p.MessageId != MSG.PARAM_VALUE)
            {
                return false;
            }
            var r = p.Reader();
            r.ReadBytes(8);
            return name == null || MavlinkCodec.ReadChars(r, 16) == name;
        }

        private static float ParamValue(MavlinkPacket p) => p.Reader().ReadSingle();

        public override async Task<float> GetParamAsync(string paramName, int millisecondsTimeout = -1)
        {
            var payload = MavlinkCodec.Payload(w => { w.Write((short)-1); w.Write(InternalCopter.TargetSystem); w.Write(InternalCopter.TargetComponent); w.Write(MavlinkCodec.Chars(paramName, 16)); });
            for (int i = 0; i < (millisecondsTimeout > 0 ? 1 : Retries); i++)
            {
                var reply = await InternalCopter.RequestAsync(MSG.PARAM_REQUEST_READ, payload, p => IsParam(p, paramName), millisecondsTimeout > 0 ? millisecondsTimeout : DefaultTimeout).ConfigureAwait(false);
                if (reply != null)
                {
                    return ParamValue(reply);
                }
            }
            throw new TimeoutException(paramName);
        }

        public override async Task SetParamAsync(string paramName, float value, int millisecondsTimeout = -1)
        {
            var payload = MavlinkCodec.Payload(w => { w.Write(value); w.Write(InternalCopter.TargetSystem); w.Write(InternalCopter.TargetComponent); w.Write(MavlinkCodec.Chars(paramName, 16)); w.Write((byte)9); });
            for (int i = 0; i < (millisecondsTimeout > 0 ? 1 : Retries); i++)
            {
                var reply = await InternalCopter.RequestAsync(MSG.PARAM_SET, payload, p => IsParam(p, paramName), millisecondsTimeout > 0 ? millisecondsTimeout : DefaultTimeout).ConfigureAwait(false);
                if (reply != null)
                {
                    return;
                }
            }
            throw new TimeoutException(paramName);
        }

        /// <summary>
        /// 读全部参数, 每收到一个回调一次; 漏掉的按序号补读, 一个也没收到时再要列表
        /// </summary>
        public async Task GetParamListAsync(Action<string, float?> callback)
        {
            var got = new Dictionary<ushort, string>();
            int count = -1;
            EventHandler<MavlinkPacket> handler = (s, p) =>
            {
                if (!IsParam(p, null))
                {
                    return;
                }
                var r = p.Reader();
                float value = r.ReadSingle();
                count = r.ReadUInt16();
                ushort index = r.ReadUInt16();
                string name = MavlinkCodec.ReadChars(r, 16);
                lock (got)
                {
                    if (got.ContainsKey(index))
                    {
                        return;
                    }
                    got[index] = name;
                }
                callback?.Invoke(name, value);
            };
            InternalCopter.PacketReceived += handler;
            try
            {
                // 没有收到任何参数(个数未知)时, 像读单个参数一样再要列表
                var requestList = MavlinkCodec.Payload(w => { w.Write(InternalCopter.TargetSystem); w.Write(InternalCopter.TargetComponent); });
                for (int i = 0; i < Retries && count < 0; i++)
                {
                    await InternalCopter.RequestAsync(MSG.PARAM_REQUEST_LIST, requestList, p => IsParam(p, null), DefaultTimeout).ConfigureAwait(false);
                }
                int last = -1;
                for (int idle = 0; idle < Retries;)
                {
                    await Task.Delay(500).ConfigureAwait(false);
                    int now;
                    lock (got)
                    {
                        now = got.Count;
                    }
                    if (count >= 0 && now >= count)
                    {
                        return;
                    }
                    if (now != last)
                    {
                        last = now;
                        continue;
                    }
                    idle++;
                    for (ushort i = 0; i < count; i++)
                    {
                        bool missing;
                        lock (got)
                        {
                            missing = !got.ContainsKey(i);
                        }
                        if (missing)
                        {
                            short index = (short)i;
                            await InternalCopter.SendAsync(MSG.PARAM_REQUEST_READ, MavlinkCodec.Payload(w => { w.Write(index); w.Write(InternalCopter.TargetSystem); w.Write(InternalCopter.TargetComponent); w.Write(new byte[16]); })).ConfigureAwait(false);
                        }
                    }
                }
                throw new TimeoutException(nameof(GetParamListAsync));
            }
            finally
            {
                InternalCopter.PacketReceived -= handler;
            }
        }

        #endregion

        #region 航线

        private byte[] MissionItemPayload(IMission m, byte current)
        {
            // frame 6 = MAV_FRAME_GLOBAL_RELATIVE_ALT_INT
            return MavlinkCodec.Payload(w =>
            {
                w.Write(m.Param1); w.Write(m.Param2); w.Write(m.Param3); w.Write(m.Param4);
                w.Write((int)Math.Round(m.Latitude * 1e7)); w.Write((int)Math.Round(m.Longitude * 1e7)); w.Write(m.Altitude);
                w.Write(m.Sequence); w.Write((ushort)m.Command); w.Write(InternalCopter.TargetSystem); w.Write(InternalCopter.TargetComponent);
                w.Write((byte)6); w.Write(current); w.Write((byte)1);
            });
        }

        private static IMission ReadMissionItem(MavlinkPacket p)
        {
            var r = p.Reader();
            var m = new Mission { Param1 = r.ReadSingle(), Param2 = r.ReadSingle(), Param3 = r.ReadSingle(), Param4 = r.ReadSingle() };
            m.Latitude = r.ReadInt32() / 1e7;
            m.Longitude = r.ReadInt32() / 1e7;
            m.Altitude = r.ReadSingle();
            m.Sequence = r.ReadUInt16();
            m.Command = (FlightCommand)r.ReadUInt16();
            return m;
        }

        private static ushort Seq(MavlinkPacket p) => p.Reader().ReadUInt16();

        private byte[] Targets(ushort? first = null, byte? last = null) => MavlinkCodec.Payload(w =>
        {
            if (first != null) w.Write(first.Value);
            w.Write(InternalCopter.TargetSystem);
            w.Write(InternalCopter.TargetComponent);
            if (last != null) w.Write(last.Value);
        });

        public override async Task<MissionReadWriteResult> ReadMissionListAsync(int? millisecondsTimeout = null)
        {
            int timeout = millisecondsTimeout ?? DefaultTimeout;
            var countReply = await InternalCopter.RequestAsync(MSG.MISSION_REQUEST_LIST, Targets(), p => p.MessageId == MSG.MISSION_COUNT, timeout).ConfigureAwait(false);
            if (countReply == null)
            {
                return MissionReadWriteResult.CreateTimeoutResult();
            }
            ushort count = Seq(countReply);
            var missions = new List<IMission>();
            for (ushort seq = 0; seq < count; seq++)
            {
                ushort at = seq;
                MavlinkPacket item = null;
                for (int i = 0; i < Retries && item == null; i++)
                {
                    item = await InternalCopter.RequestAsync(MSG.MISSION_REQUEST_INT, Targets(at), p => p.MessageId == MSG.MISSION_ITEM_INT && BitConverter.ToUInt16(p.Payload, 28) == at, timeout).ConfigureAwait(false);
                }
                if (item == null)
                {
                    return MissionReadWriteResult.CreateTimeoutResult();
                }
                var mission = ReadMissionItem(item);
                missions.Add(mission);
                OnMissionItemReceived(mission);
            }
            await InternalCopter.SendAsync(MSG.MISSION_ACK, Targets(last: (byte)MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)).ConfigureAwait(false);
            MissionCount = count;
            return MissionReadWriteResult.CreateSucceededReadingResult(missions);
        }

        public override async Task<MissionReadWriteResult> WriteMissionListAsync(IList<IMission> missions, int? millisecondsTimeout = null)
        {
            int timeout = millisecondsTimeout ?? DefaultTimeout;
            Func<MavlinkPacket, bool> isReply = p => p.MessageId == MSG.MISSION_REQUEST_INT || p.MessageId == MSG.MISSION_REQUEST || p.MessageId == MSG.MISSION_ACK;
            var reply = await InternalCopter.RequestAsync(MSG.MISSION_COUNT, Targets((ushort)missions.Count), isReply, timeout).ConfigureAwait(false);
            while (reply != null && reply.MessageId != MSG.MISSION_ACK)
            {
                ushort seq = Seq(reply);
                if (seq >= missions.Count)
                {
                    return MissionReadWriteResult.CreateFailedResult(seq.ToString());
                }
                missions[seq].Sequence = seq;
                reply = await InternalCopter.RequestAsync(MSG.MISSION_ITEM_INT, MissionItemPayload(missions[seq], 0), isReply, timeout).ConfigureAwait(false);
            }
            if (reply == null)
            {
                return MissionReadWriteResult.CreateTimeoutResult();
            }
            byte result = reply.Payload.Length > 2 ? reply.Payload[2] : (byte)0;
            if (result != (byte)MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED)
            {
                return MissionReadWriteResult.CreateFailedResult(result.ToString());
            }
            MissionCount = (ushort)missions.Count;
            return MissionReadWriteResult.CreateSucceededResult();
        }

        /// <summary>
        /// 设当前航点
        /// </summary>
        public override Task WriteMissionAsync(IMission mission)
        {
            return InternalCopter.RequestAsync(MSG.MISSION_SET_CURRENT, Targets(mission.Sequence), p => p.MessageId == MSG.MISSION_CURRENT, DefaultTimeout);
        }

        #endregion

        #region 日志

        /// <summary>
        /// 读飞机上的日志列表, 每条回调一次
        /// </summary>
        public async Task GetLogFileInfoList(CancellationTokenSource cts, Func<LogFileListItem, Task> callback)
        {
            var items = new Dictionary<ushort, LogFileListItem>();
            int total = -1;
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<MavlinkPacket> handler = (s, p) =>
            {
                if (p.MessageId != MSG.LOG_ENTRY)
                {
                    return;
                }
                var r = p.Reader();
                var item = new LogFileListItem { timeUtc = r.ReadUInt32(), Size = r.ReadUInt32(), Id = r.ReadUInt16(), NumOflogs = r.ReadUInt16(), LastLogNum = r.ReadUInt16() };
                item.TimeUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(item.timeUtc);
                lock (items)
                {
                    items[item.Id] = item;
                    total = item.NumOflogs;
                    if (items.Count >= total)
                    {
                        done.TrySetResult(true);
                    }
                }
            };
            InternalCopter.PacketReceived += handler;
            try
            {
                await InternalCopter.SendAsync(MSG.LOG_REQUEST_LIST, MavlinkCodec.Payload(w => { w.Write((ushort)0); w.Write(ushort.MaxValue); w.Write(InternalCopter.TargetSystem); w.Write(InternalCopter.TargetComponent); })).ConfigureAwait(false);
                await Task.WhenAny(done.Task, Task.Delay(DefaultTimeout, cts.Token)).ConfigureAwait(false);
                ThrowIfCanceled(cts);
                if (!done.Task.IsCompleted && total != 0)
                {
                    throw new TimeoutException(nameof(GetLogFileInfoList));
                }
            }
            finally
            {
                InternalCopter.PacketReceived -= handler;
            }
            foreach (var item in items.Values.OrderBy(i => i.Id))
            {
                await callback(item).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// 取消了的日志列表或日志下载以 TaskCanceledException 结束, 日志列表的视图模型捕获的正是它
        /// </summary>
        private static void ThrowIfCanceled(CancellationTokenSource cts)
        {
            if (cts.IsCancellationRequested)
            {
                throw new TaskCanceledException();
            }
        }

        /// <summary>
        /// 下载一个日志到 path\filename, 返回文件全名; 丢的块重新请求
        /// </summary>
        public async Task<string> GetLogFile(LogFileListItem item, string path, string filename, bool append, CancellationTokenSource cts)
        {
            var data = new byte[item.Size];
            var got = new bool[(item.Size + 89) / 90];
            int gotCount = 0;
            var started = DateTime.Now;
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<MavlinkPacket> handler = (s, p) =>
            {
                if (p.MessageId != MSG.LOG_DATA)
                {
                    return;
                }
                var r = p.Reader();
                uint ofs = r.ReadUInt32();
                ushort id = r.ReadUInt16();
                byte count = r.ReadByte();
                if (id != item.Id || ofs % 90 != 0 || ofs >= item.Size)
                {
                    return;
                }
                lock (got)
                {
                    if (got[ofs / 90])
                    {
                        return;
                    }
                    got[ofs / 90] = true;
                    gotCount++;
                    Buffer.BlockCopy(r.ReadBytes(90), 0, data, (int)ofs, Math.Min(count, (int)(item.Size - ofs)));
                    item.Offset = Math.Max(item.Offset, ofs + count);
                    item.Bps = (uint)(gotCount * 90 / Math.Max(0.001, (DateTime.Now - started).TotalSeconds));
                    if (gotCount == got.Length)
                    {
                        done.TrySetResult(true);
                    }
                }
            };
            InternalCopter.PacketReceived += handler;
            try
            {
                uint ofsToAsk = 0, countToAsk = item.Size;
                for (int idle = 0; got.Length > 0 && !done.Task.IsCompleted; )
                {
                    int before = gotCount;
                    await InternalCopter.SendAsync(MSG.LOG_REQUEST_DATA, MavlinkCodec.Payload(w => { w.Write(ofsToAsk); w.Write(countToAsk); w.Write(item.Id); w.Write(InternalCopter.TargetSystem); w.Write(InternalCopter.TargetComponent); })).ConfigureAwait(false);
                    await Task.WhenAny(done.Task, Task.Delay(1000, cts.Token)).ConfigureAwait(false);
                    ThrowIfCanceled(cts);
                    idle = gotCount == before ? idle + 1 : 0;
                    if (idle >= Retries)
                    {
                        throw new TimeoutException(nameof(GetLogFile));
                    }
                    lock (got)
                    {
                        int first = Array.IndexOf(got, false);
                        int last = Array.LastIndexOf(got, false);
                        ofsToAsk = (uint)Math.Max(first, 0) * 90;
                        countToAsk = (uint)(last - first + 1) * 90;
                    }
                }
            }
            finally
            {
                InternalCopter.PacketReceived -= handler;
                await InternalCopter.SendAsync(MSG.LOG_REQUEST_END, Targets()).ConfigureAwait(false);
            }
            Directory.CreateDirectory(path);
            var fullName = Path.Combine(path, filename);
            using (var fs = new FileStream(fullName, append ? FileMode.Append : FileMode.Create))
            {
                await fs.WriteAsync(data, 0, data.Length).ConfigureAwait(false);
            }
            return fullName;
        }

        #endregion
    }
}
