namespace PrireRa.Copters
{
    using PrireRa.Communication;
    using PrireRa.Geography;
    using PrireRa.Models;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// 各种飞机(EHCopter, FakeCopter)共用的部分: 状态, 事件, 动作的默认做法
    /// </summary>
    public abstract class CopterImplSharedPart : EHObservableObject, ICopter
    {
        protected CopterImplSharedPart(IConnection connection)
        {
            Connection = connection;
            GPSs = new List<GPS> { new GPS() };
        }

        #region 事件

        public event EventHandler AltitudeChanged;
        public event EventHandler AttitudeChanged;
        public event EventHandler<DataStreamReceivedEventArgs> DataStreamReceived;
        public event EventHandler<HeartbeatReceivedEventArgs> HeartbeatReceived;
        public event EventHandler LocationChanged;
        public event EventHandler<MissionItemReceivedEventArgs> MissionItemReceived;
        public event EventHandler<PairingCompletedEventArgs> PairingCompleted;
        public event EventHandler SensorDataReceived;
        public event EventHandler ScaleImu2Received;
        public event EventHandler SensorOffsetsReceived;
        public event EventHandler FileTransResultReceived;
        public event EventHandler TellCopterResultReceived;
        public event EventHandler SocketInfoReceived;
        public event EventHandler SeatsInfoReceived;
        public event EventHandler EncapsulatedDataReceived;
        public event EventHandler<ValueChangedEventArgs<CopterState>> StateChanged;
        public event EventHandler<ValueChangedEventArgs<FlightMode>> ModeChanged;
        public event EventHandler<SystemStatusReceivedEventArgs> SystemStatusReceived;
        public event EventHandler<BMSErrorsInfo> BatteryErrorOccurred;
        public event EventHandler CameraDownStreamReceived;
        public event EventHandler CameraStatusChanged;
        public event EventHandler<CalibratingCompassEventArgs> CalibratingCompass;
        public event EventHandler GotLogData;
        public event EventHandler<CCUDataReceivedEventArgs> CCUDataReceived;

        protected void OnHeartbeatReceived() => HeartbeatReceived?.Invoke(this, new HeartbeatReceivedEventArgs(HeartbeatCount));
        protected void OnLocationChanged() => LocationChanged?.Invoke(this, EventArgs.Empty);
        protected void OnAltitudeChanged() => AltitudeChanged?.Invoke(this, EventArgs.Empty);
        protected void OnAttitudeChanged() => AttitudeChanged?.Invoke(this, EventArgs.Empty);
        protected void OnDataStreamReceived() => DataStreamReceived?.Invoke(this, new DataStreamReceivedEventArgs());
        protected void OnMissionItemReceived(IMission mission) => MissionItemReceived?.Invoke(this, new MissionItemReceivedEventArgs(mission));
        protected void OnPairingCompleted(PairingCompletedEventArgs e) => PairingCompleted?.Invoke(this, e);
        protected void OnSystemStatusReceived(SystemStatusReceivedEventArgs e) => SystemStatusReceived?.Invoke(this, e);
        protected void OnBatteryErrorOccurred() => BatteryErrorOccurred?.Invoke(this, BMS.ErrorsInfo);
        protected void OnGotLogData() => GotLogData?.Invoke(this, EventArgs.Empty);
        protected void OnSensorDataReceived() => SensorDataReceived?.Invoke(this, EventArgs.Empty);
        protected void OnScaleImu2Received() => ScaleImu2Received?.Invoke(this, EventArgs.Empty);
        protected void OnSensorOffsetsReceived() => SensorOffsetsReceived?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// 相机下行(命令应答或状态)已收到
        /// </summary>
        protected void OnCameraReplied()
        {
            CameraDownStreamReceived?.Invoke(this, EventArgs.Empty);
            CameraStatusChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region 状态

        private double _latitude, _longitude;
        private float _altitude, _pitch, _roll, _yaw;
        private short _heading;
        private float _airSpeed, _groundSpeed, _climbSpeed;
        private ushort _channel1, _channel2, _channel3, _channel4, _channel5, _channel6, _channel7, _channel8;
        private ushort _currentMissionSeq;
        private ushort? _missionCount;
        private uint? _firmwareVersion;
        private ulong _heartbeatCount;
        private bool _isAbsolutelyConnected, _isConnected, _isUnlocked, _isGpsAccurate, _isNewFCS, _isTakingOff;
        private FlightMode _mode;
        private CopterState _state = CopterState.Unknown;
        private InnerMode _innerMode = InnerMode.Unsupported;
        private string _statusText;
        private ApType _apType;
        private PrireRaCopterType _copterType;
        private ILocation _homeLocation;
        private ArmStateType _armState;
        private FailSafeType _failSafeType;

        public IConnection Connection { get; set; }
        public virtual string Id => Connection?.SuggestedId;
        public virtual string Name => Connection?.SuggestedName;
        public virtual string UniqueId => Id;

        public double Latitude { get => _latitude; protected set => Set(ref _latitude, value); }
        public double Longitude { get => _longitude; protected set => Set(ref _longitude, value); }
        public float Altitude { get => _altitude; protected set => Set(ref _altitude, value); }
        public short Heading { get => _heading; protected set => Set(ref _heading, value); }
        public float Pitch { get => _pitch; protected set => Set(ref _pitch, value); }
        public float Roll { get => _roll; protected set => Set(ref _roll, value); }
        public float Yaw { get => _yaw; protected set => Set(ref _yaw, value); }

        public float AirSpeed { get => _airSpeed; protected set => Set(ref _airSpeed, value); }
        public float GroundSpeed { get => _groundSpeed; protected set => Set(ref _groundSpeed, value); }
        public float ClimbSpeed { get => _climbSpeed; protected set => Set(ref _climbSpeed, value); }

        public ushort Channel1 { get => _channel1; protected set => Set(ref _channel1, value); }
        public ushort Channel2 { get => _channel2; protected set => Set(ref _channel2, value); }
        public ushort Channel3 { get => _channel3; protected set => Set(ref _channel3, value); }
        public ushort Channel4 { get => _channel4; protected set => Set(ref _channel4, value); }
        public ushort Channel5 { get => _channel5; protected set => Set(ref _channel5, value); }
        public ushort Channel6 { get => _channel6; protected set => Set(ref _channel6, value); }
        public ushort Channel7 { get => _channel7; protected set => Set(ref _channel7, value); }
        public ushort Channel8 { get => _channel8; protected set => Set(ref _channel8, value); }
        public ushort? DesiredChannel1 { get; set; }
        public ushort? DesiredChannel2 { get; set; }
        public ushort? DesiredChannel3 { get; set; }
        public ushort? DesiredChannel4 { get; set; }
        public ushort? DesiredChannel5 { get; set; }
        public ushort? DesiredChannel6 { get; set; }
        public ushort? DesiredChannel7 { get; set; }
        public ushort? DesiredChannel8 { get; set; }
        public float? DesiredYaw { get; set; }
        public bool IsCoveredChannelByGCS { get; set; } = true;

        public ushort CurrentMissionSeq { get => _currentMissionSeq; protected set => Set(ref _currentMissionSeq, value); }
        public ushort? MissionCount { get => _missionCount; protected set => Set(ref _missionCount, value); }
        public uint? FirmwareVersion { get => _firmwareVersion; protected set { if (Set(ref _firmwareVersion, value)) RaisePropertyChanged(nameof(FirmwareVersionText)); } }
        public string FirmwareVersionText => FirmwareVersion == null ? string.Empty : string.Format("{0}.{1}.{2}", FirmwareVersion >> 24, (FirmwareVersion >> 16) & 0xFF, (FirmwareVersion >> 8) & 0xFF);
        public ulong HeartbeatCount { get => _heartbeatCount; protected set => Set(ref _heartbeatCount, value); }
        public bool IsAbsolutelyConnected { get => _isAbsolutelyConnected; protected set => Set(ref _isAbsolutelyConnected, value); }
        public bool IsConnected { get => _isConnected; protected set => Set(ref _isConnected, value); }
        public bool IsCheckingConnection { get; set; }
        public bool IsGpsAccurate { get => _isGpsAccurate; protected set => Set(ref _isGpsAccurate, value); }
        public bool IsUnlocked { get => _isUnlocked; protected set => Set(ref _isUnlocked, value); }
        public bool IsNewFCS { get => _isNewFCS; protected set => Set(ref _isNewFCS, value); }
        public bool IsTakingOff { get => _isTakingOff; protected set => Set(ref _isTakingOff, value); }
        public string StatusText { get => _statusText; protected set => Set(ref _statusText, value); }
        public ApType ApType { get => _apType; protected set => Set(ref _apType, value); }
        public PrireRaCopterType CopterType { get => _copterType; set => Set(ref _copterType, value); }
        public InnerMode InnerMode { get => _innerMode; protected set => Set(ref _innerMode, value); }
        public ILocation HomeLocation { get => _homeLocation; protected set => Set(ref _homeLocation, value); }
        public ArmStateType ArmState { get => _armState; protected set => Set(ref _armState, value); }
        public FailSafeType FailSafeType { get => _failSafeType; protected set => Set(ref _failSafeType, value); }
        public bool FailSafe => FailSafeType != FailSafeType.None;
        public bool IsPosValid => IsGpsAccurate;

        /// <summary>
        /// 油门通道中位值
        /// </summary>
        public ushort ChannelTrimValue { get; set; } = 1500;

        public FlightMode Mode
        {
            get => _mode;
            protected set
            {
                var old = _mode;
                if (Set(ref _mode, value))
                {
                    ModeChanged?.Invoke(this, new ValueChangedEventArgs<FlightMode>(old, value));
                }
            }
        }

        public CopterState State
        {
            get => _state;
            protected set
            {
                var old = _state;
                if (Set(ref _state, value))
                {
                    StateChanged?.Invoke(this, new ValueChangedEventArgs<CopterState>(old, value));
                }
            }
        }

        public bool OnTheGround => !IsUnlocked || Altitude < 0.5f;
        public bool CanTakeOff => IsUnlocked && OnTheGround;
        public bool MissionOK => MissionCount > 0;
        public bool HasSwitchedToGpsMode => IsGpsAccurate;
        public bool LowBatteryLand { get; protected set; }
        public bool LowBatteryReturn { get; protected set; }
        public float CanFlyTime { get; protected set; }
        public float ReturnTime { get; protected set; }
        public float LandTime { get; protected set; }
        public bool ReturnFinished { get; protected set; }
        public bool ReturnLanding { get; protected set; }
        public bool ReturnLandingAcceptsRollPitchControl { get; set; }
        public double FlightDistance { get; protected set; }
        public double FlightDistance2D { get; protected set; }
        public TimeSpan FlightTimeSpan { get; protected set; }
        public bool IsPairing { get; protected set; }
        public bool IsEmergencyHoverActive { get; protected set; }
        public bool IsInSlowLoiter { get; protected set; }
        public ILocation TakeOffPoint { get; set; }

        public byte Tellcopter_Result { get; set; }
        public byte Filetransmode_Result { get; set; }
        public byte Encapsulated_Data_Result { get; set; }
        public ushort Min_Packet_Num { get; set; }
        public ushort Max_Packet_Num { get; set; }
        public ushort Last_Max_Seq { get; set; }
        public byte Packet_Count { get; set; }
        public byte SocketInfo_Check_Result { get; set; }
        public byte[] Seats { get; set; }
        public byte Filled_Seats { get; set; }
        public byte CameraLength { get; set; }
        public CameraCommand CameraCommand { get; set; }
        public CameraResponseType CameraResponse { get; set; }
        private CameraStatusType _cameraStatus;
        public CameraStatusType CameraStatus { get => _cameraStatus; set => Set(ref _cameraStatus, value); }
        public bool HasBallCamera { get; set; }
        public string GimbalVersion { get; set; }
        public short MagX { get; set; }
        public short MagY { get; set; }
        public short MagZ { get; set; }
        public short MagX2 { get; set; }
        public short MagY2 { get; set; }
        public short MagZ2 { get; set; }
        public float MagOftX { get; set; }
        public float MagOftY { get; set; }
        public float MagOftZ { get; set; }
        public short AccX { get; set; }
        public short AccY { get; set; }
        public short AccZ { get; set; }
        public short AccX2 { get; set; }
        public short AccY2 { get; set; }
        public short AccZ2 { get; set; }

        public List<GPS> GPSs { get; }
        public int GPSIndexInUsed { get; protected set; }
        public PowerBattery PowerBattery { get; } = new PowerBattery();
        public BMS BMS { get; } = new BMS();

        #endregion

        #region 动作(派生类按链路实现; 这里是没有链路时的做法)

        public virtual Task ConnectAsync() => ConnectAsync(AdaptationType.PRIRERA);
        public virtual Task ConnectAsync(AdaptationType type = AdaptationType.PRIRERA) { IsConnected = true; return Task.FromResult(0); }
        public virtual Task DisconnectAsync() { IsConnected = false; IsAbsolutelyConnected = false; return Task.FromResult(0); }
        public virtual void Dispose() => DisconnectAsync();

        public virtual Task UnlockAsync() => Task.FromResult(0);
        public virtual Task LockAsync() => Task.FromResult(0);
        public virtual Task<bool> TakeOffAsync(float alt = 10f) => Task.FromResult(false);
        public virtual Task LandAsync() => Task.FromResult(0);
        public virtual Task ReturnToLaunchAsync() => Task.FromResult(0);
        public virtual Task HoverAsync() => Task.FromResult(0);
        public virtual Task FloatAsync() => Task.FromResult(0);
        public virtual Task AutoAsync() => Task.FromResult(0);
        public virtual Task CircleAsync() => Task.FromResult(0);
        public virtual Task FlyToAsync(double lat, double lng) => FlyToAsync(lat, lng, Altitude);
        public virtual Task FlyToAsync(double lat, double lng, float alt) => Task.FromResult(0);
        public virtual Task FollowAsync(IVisibleStatus target, bool keepYawDiff = false, bool keepFacingTarget = true, bool keepAltDiff = true) => Task.FromResult(0);
        public virtual Task RebootAsync(bool bootloaderMode = false) => Task.FromResult(0);
        public virtual Task StartEmergencyHoverAsync() { IsEmergencyHoverActive = true; return Task.FromResult(0); }
        public virtual void StopEmergencyHover() => IsEmergencyHoverActive = false;
        public virtual Task InterruptLowPowerReturn() => Task.FromResult(0);
        public virtual Task RecoverLowPowerReturn() => Task.FromResult(0);
        public virtual void UpdateAvatarSource(IAvatarSource source) { }

        public virtual Task SetChannelsAsync(ushort? channel1 = null, ushort? channel2 = null, ushort? channel3 = null, ushort? channel4 = null, ushort? channel5 = null, ushort? channel6 = null, ushort? channel7 = null, ushort? channel8 = null, ushort? channel9 = null, ushort? channel10 = null, ushort? channel11 = null, ushort? channel12 = null, ushort? channel13 = null, ushort? channel14 = null, ushort? channel15 = null, ushort? channel16 = null)
        {
            DesiredChannel1 = channel1 ?? DesiredChannel1;
            DesiredChannel2 = channel2 ?? DesiredChannel2;
            DesiredChannel3 = channel3 ?? DesiredChannel3;
            DesiredChannel4 = channel4 ?? DesiredChannel4;
            DesiredChannel5 = channel5 ?? DesiredChannel5;
            DesiredChannel6 = channel6 ?? DesiredChannel6;
            DesiredChannel7 = channel7 ?? DesiredChannel7;
            DesiredChannel8 = channel8 ?? DesiredChannel8;
            return SetChannelsAsync();
        }

        public virtual Task SetChannelsAsync() => SetChannelsAsyncInner(DesiredChannel1, DesiredChannel2, DesiredChannel3, DesiredChannel4, DesiredChannel5, DesiredChannel6, DesiredChannel7, DesiredChannel8);

        /// <summary>
        /// 只发给定的通道(null 不改)
        /// </summary>
        public virtual Task SetChannelsAsyncInner(ushort? channel1 = null, ushort? channel2 = null, ushort? channel3 = null, ushort? channel4 = null, ushort? channel5 = null, ushort? channel6 = null, ushort? channel7 = null, ushort? channel8 = null, ushort? channel9 = null, ushort? channel10 = null, ushort? channel11 = null, ushort? channel12 = null, ushort? channel13 = null, ushort? channel14 = null, ushort? channel15 = null, ushort? channel16 = null) => Task.FromResult(0);

        public virtual Task SetMobileControlAsync(ushort? channel1 = null, ushort? channel2 = null, ushort? channel3 = null, ushort? channel4 = null, ushort? channel5 = null, ushort? channel6 = null, ushort? channel7 = null, ushort? channel8 = null, float? yaw = null)
        {
            DesiredYaw = yaw ?? DesiredYaw;
            return SetChannelsAsync(channel1, channel2, channel3, channel4, channel5, channel6, channel7, channel8);
        }

        public virtual Task SetMobileControlAsync() => SetChannelsAsync();

        /// <summary>
        /// 让飞机的通道值与期望值一致
        /// </summary>
        protected virtual async Task EnsureChannelsSetAsync()
        {
            if (DesiredChannel1 != null && Channel1 != DesiredChannel1 || DesiredChannel2 != null && Channel2 != DesiredChannel2 || DesiredChannel3 != null && Channel3 != DesiredChannel3 || DesiredChannel4 != null && Channel4 != DesiredChannel4 || DesiredChannel5 != null && Channel5 != DesiredChannel5 || DesiredChannel6 != null && Channel6 != DesiredChannel6 || DesiredChannel7 != null && Channel7 != DesiredChannel7 || DesiredChannel8 != null && Channel8 != DesiredChannel8)
            {
                await SetChannelsAsync().ConfigureAwait(false);
            }
        }

        public virtual Task GetCopterDataAsync() => Task.FromResult(0);
        public virtual Task StopAllCopterDataAsync() => Task.FromResult(0);
        public virtual Task RequestSpecialDataAsync(byte datastreamid, byte rate) => Task.FromResult(0);
        public virtual Task<float> GetParamAsync(string paramName, int millisecondsTimeout = -1) => throw new NotSupportedException();
        public virtual Task SetParamAsync(string paramName, float value, int millisecondsTimeout = -1) => throw new NotSupportedException();
        public virtual Task<MissionReadWriteResult> ReadMissionListAsync(int? millisecondsTimeout = null) => Task.FromResult(MissionReadWriteResult.CreateFailedResult(nameof(NotSupportedException)));
        public virtual Task<MissionReadWriteResult> WriteMissionListAsync(IList<IMission> missions, int? millisecondsTimeout = null) => Task.FromResult(MissionReadWriteResult.CreateFailedResult(nameof(NotSupportedException)));
        public virtual Task WriteMissionAsync(IMission mission) => Task.FromResult(0);

        public virtual Task StartPairingAsync() => Task.FromResult(0);
        public virtual Task StopPairingAsync() => Task.FromResult(0);
        public virtual Task SendFileInfoAsync(float filetype, float operatecode, float packetnumber, float filesizelow, float filesizehigh, float fileCRCLow, float fileCRCHigh) => Task.FromResult(0);
        public virtual Task SendFileTransModeAsync(float filetransmode) => Task.FromResult(0);
        public virtual Task SendSocketInfoAsync(ushort min_packet_num, ushort max_packet_num, ushort last_max_seq, byte packet_count, byte check_result) => Task.FromResult(0);
        public virtual Task CheckSocketInfoAsync() => Task.FromResult(0);
        public virtual Task SendEncapsulatedDataAsync(ushort seqnr, byte[] data) => Task.FromResult(0);
        public virtual Task GetSeatsInfoAsync() => Task.FromResult(0);
        public virtual Task DoCameraAsync(byte seq, CameraCommand command, byte ack = 1, byte length = 2, byte[] data = null) => Task.FromResult(0);
        public virtual Task<DoCameraCommandResult> DoNewCameraCommandAsync(byte seq, NewCameraCommand command, byte uvCode = 0) => Task.FromResult(DoCameraCommandResult.Failed);
        public virtual Task<byte[]> GetCANDataAsync(byte cmd, byte[] data, int dataLen, int millisecondsTimeout = 10000) => throw new NotSupportedException();
        public virtual void StartCalibratingCompass() { }
        public virtual void StopCalibratingCompass() { }

        #endregion
    }
}
