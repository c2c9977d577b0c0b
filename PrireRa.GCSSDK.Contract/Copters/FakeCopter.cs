using PrireRa.Communication;
using PrireRa.Geography;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.Copters
{
    /// <summary>
    /// 模拟飞机(测试时使用, 无须连接飞机): 在进程内模拟连接、解锁、起飞、飞向目标、悬停、降落、返航、耗电、参数和航线任务。
    /// 高度为相对起飞点的高度; speedScale 为模拟时间的倍率。
    /// </summary>
    public class FakeCopter : CopterImplSharedPart
    {
        /// <summary>
        /// 模拟步长(毫秒)
        /// </summary>
        private const int TickMilliseconds = 100;
        private const double HorizontalSpeed = 5;
        private const double VerticalSpeed = 2;
        /// <summary>
        /// 每秒(模拟时间)耗电百分比
        /// </summary>
        private const double BatteryDrainPerSecond = 0.05;

        private readonly int _takeOffTargetAltitude;
        private readonly int _speedScale;
        private readonly Dictionary<string, float> _params = new Dictionary<string, float>();
        private readonly List<IMission> _missions = new List<IMission>();
        private readonly object _lock = new object();
        private CancellationTokenSource _cts;
        private ILocation _target;
        private double _drained;
        private long _ticks;
        private double _loiterSeconds;

        public FakeCopter(int takeOffTargetAltitude, int speedScale, IConnection connection = null) : base(connection)
        {
            _takeOffTargetAltitude = takeOffTargetAltitude;
            _speedScale = speedScale;
            PowerBattery.BatteryPer = 100;
        }

        public override string Id => base.Id ?? nameof(FakeCopter);
        public override string Name => base.Name ?? nameof(FakeCopter);

        public override Task ConnectAsync(AdaptationType type = AdaptationType.PRIRERA)
        {
            if (_cts == null)
            {
                HomeLocation = new EHLocation(Latitude, Longitude, 0);
                _cts = new CancellationTokenSource();
                var token = _cts.Token;
                IsConnected = true;
                IsAbsolutelyConnected = true;
                UpdateState();
                Task.Run(() => RunAsync(token));
            }
            return Task.FromResult(0);
        }

        public override Task DisconnectAsync()
        {
            _cts?.Cancel();
            _cts = null;
            return base.DisconnectAsync();
        }

        private async Task RunAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay(TickMilliseconds, token).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                lock (_lock)
                {
                    Step(TickMilliseconds / 1000.0 * _speedScale);
                }
            }
        }

        /// <summary>
        /// 前进一步模拟时间(秒); 心跳按实际时间每秒一次
        /// </summary>
        private void Step(double dt)
        {
            if (_ticks++ % (1000 / TickMilliseconds) == 0)
            {
                HeartbeatCount++;
                OnHeartbeatReceived();
            }
            if (!IsUnlocked)
            {
                GroundSpeed = 0;
                ClimbSpeed = 0;
                return;
            }

            FlightTimeSpan += TimeSpan.FromSeconds(dt);
            _drained += BatteryDrainPerSecond * dt;
            if (_drained >= 1)
            {
                PowerBattery.BatteryPer = (byte)Math.Max(0, PowerBattery.BatteryPer - (int)_drained);
                _drained -= (int)_drained;
            }

            switch (Mode)
            {
                case FlightMode.TAKEOFF:
                case FlightMode.GUIDED:
                    if (MoveToTarget(dt))
                    {
                        _target = null;
                        SetMode(FlightMode.LOITER);
                    }
                    break;
                case FlightMode.RTL:
                    if (MoveToTarget(dt))
                    {
                        _target = null;
                        Descend(dt);
                    }
                    break;
                case FlightMode.LAND:
                    Descend(dt);
                    break;
                case FlightMode.AUTO:
                    StepMission(dt);
                    break;
                default:
                    GroundSpeed = 0;
                    ClimbSpeed = 0;
                    break;
            }
        }

        /// <summary>
        /// 以模拟速度飞向目标, 到达时返回 true
        /// </summary>
        private bool MoveToTarget(double dt)
        {
            if (_target == null)
            {
                return true;
            }
            double horizontal = GeographyUtils.CalcDistance2D(Latitude, Longitude, _target.Latitude, _target.Longitude);
            double vertical = _target.Altitude - Altitude;
            double hStep = HorizontalSpeed * dt, vStep = VerticalSpeed * dt;
            if (horizontal > 0.01)
            {
                Yaw = (float)GeographyUtils.CalcDirection2D(Latitude, Longitude, _target.Latitude, _target.Longitude).RadToDeg();
                Heading = (short)Yaw;
            }
            double f = horizontal <= hStep ? 1 : hStep / horizontal;
            double climb = Math.Max(-vStep, Math.Min(vStep, vertical));
            MoveTo(Latitude + (_target.Latitude - Latitude) * f, Longitude + (_target.Longitude - Longitude) * f, (float)(Altitude + climb));
            GroundSpeed = (float)(horizontal * f / dt);
            ClimbSpeed = (float)(climb / dt);
            return f >= 1 && Math.Abs(vertical) <= vStep;
        }

        /// <summary>
        /// 下降, 落地后上锁
        /// </summary>
        private void Descend(double dt)
        {
            float alt = (float)Math.Max(0, Altitude - VerticalSpeed * dt);
            GroundSpeed = 0;
            ClimbSpeed = alt > 0 ? -(float)VerticalSpeed : 0;
            MoveTo(Latitude, Longitude, alt);
            if (alt <= 0)
            {
                _target = null;
                IsUnlocked = false;
                UpdateState();
            }
        }

        private void MoveTo(double lat, double lng, float alt)
        {
            Latitude = lat;
            Longitude = lng;
            Altitude = alt;
            if (TakeOffPoint != null)
            {
                FlightDistance2D = GeographyUtils.CalcDistance2D(TakeOffPoint, this);
                FlightDistance = GeographyUtils.CalcDistance(TakeOffPoint, this);
            }
            OnLocationChanged();
            OnAltitudeChanged();
        }

        /// <summary>
        /// 航线: 逐项执行(第0项是家), 每完成一项 CurrentMissionSeq 加一, 全部完成后悬停
        /// </summary>
        private void StepMission(double dt)
        {
            var mission = _missions.FirstOrDefault(m => m.Sequence == CurrentMissionSeq);
            if (mission == null)
            {
                _target = null;
                SetMode(FlightMode.LOITER);
                return;
            }
            bool done = true;
            switch (mission.Command)
            {
                case FlightCommand.TakeOff:
                case FlightCommand.VTOL_TAKEOFF:
                    _target = new EHLocation(Latitude, Longitude, mission.Altitude > 0 ? mission.Altitude : _takeOffTargetAltitude);
                    done = MoveToTarget(dt);
                    break;
                case FlightCommand.Waypoint:
                case FlightCommand.SPLINE_WAYPOINT:
                case FlightCommand.LoiterTurns:
                case FlightCommand.LoiterTime:
                    _target = TargetOf(mission);
                    done = MoveToTarget(dt);
                    if (done && mission.Command == FlightCommand.LoiterTime)
                    {
                        _loiterSeconds += dt;
                        done = _loiterSeconds >= mission.Param1;
                    }
                    break;
                case FlightCommand.ReturnToLaunch:
                case FlightCommand.Land:
                case FlightCommand.VTOL_LAND:
                    _target = mission.Command == FlightCommand.ReturnToLaunch ? new EHLocation(HomeLocation.Latitude, HomeLocation.Longitude, Altitude) : TargetOf(mission);
                    if (MoveToTarget(dt))
                    {
                        Descend(dt);
                    }
                    done = !IsUnlocked;
                    break;
            }
            if (done)
            {
                _target = null;
                _loiterSeconds = 0;
                CurrentMissionSeq++;
            }
        }

        /// <summary>
        /// 任务的目标点(经纬度为0时即原地)
        /// </summary>
        private ILocation TargetOf(IMission mission)
        {
            bool here = mission.Latitude == 0 && mission.Longitude == 0;
            return new EHLocation(here ? Latitude : mission.Latitude, here ? Longitude : mission.Longitude, mission.Altitude);
        }

        private void SetMode(FlightMode mode)
        {
            Mode = mode;
            UpdateState();
        }

        private void UpdateState()
        {
            State = !IsUnlocked ? CopterState.Locked : Enum.IsDefined(typeof(CopterState), (int)Mode) ? (CopterState)(int)Mode : CopterState.Unknown;
            IsTakingOff = State == CopterState.TakeOff;
            ArmState = IsUnlocked ? ArmStateType.ARM_NORMAL : ArmStateType.DISARMED;
        }

        public override Task UnlockAsync()
        {
            lock (_lock)
            {
                if (!IsUnlocked)
                {
                    HomeLocation = TakeOffPoint = new EHLocation(Latitude, Longitude, 0);
                    IsUnlocked = true;
                    UpdateState();
                }
            }
            return Task.FromResult(0);
        }

        public override Task LockAsync()
        {
            lock (_lock)
            {
                if (OnTheGround)
                {
                    IsUnlocked = false;
                    UpdateState();
                }
            }
            return Task.FromResult(0);
        }

        public override Task<bool> TakeOffAsync(float alt = 10f)
        {
            lock (_lock)
            {
                if (!IsUnlocked)
                {
                    return Task.FromResult(false);
                }
                _target = new EHLocation(Latitude, Longitude, alt > 0 ? alt : _takeOffTargetAltitude);
                SetMode(FlightMode.TAKEOFF);
                return Task.FromResult(true);
            }
        }

        public override Task FlyToAsync(double lat, double lng, float alt)
        {
            return ChangeModeAsync(FlightMode.GUIDED, new EHLocation(lat, lng, alt), !OnTheGround);
        }

        public override Task HoverAsync() => ChangeModeAsync(FlightMode.LOITER, null, IsUnlocked);

        public override Task FloatAsync() => ChangeModeAsync(FlightMode.ALT_HOLD, null, IsUnlocked);

        public override Task CircleAsync() => ChangeModeAsync(FlightMode.CIRCLE, null, !OnTheGround);

        public override Task LandAsync() => ChangeModeAsync(FlightMode.LAND, null, !OnTheGround);

        public override Task ReturnToLaunchAsync()
        {
            return ChangeModeAsync(FlightMode.RTL, new EHLocation(HomeLocation.Latitude, HomeLocation.Longitude, Math.Max(Altitude, _takeOffTargetAltitude)), !OnTheGround);
        }

        /// <summary>
        /// 执行航线: 未开始、已完成或参数 WP_RESTART/MIS_RESTART 为1时从第1项开始, 否则从当前项继续
        /// </summary>
        public override Task AutoAsync()
        {
            lock (_lock)
            {
                if (IsUnlocked && _missions.Count > 1)
                {
                    if (CurrentMissionSeq < 1 || CurrentMissionSeq >= _missions.Count || GetParam("WP_RESTART") == 1 || GetParam("MIS_RESTART") == 1)
                    {
                        CurrentMissionSeq = 1;
                    }
                    _loiterSeconds = 0;
                    SetMode(FlightMode.AUTO);
                }
            }
            return Task.FromResult(0);
        }

        private Task ChangeModeAsync(FlightMode mode, ILocation target, bool accepted)
        {
            lock (_lock)
            {
                if (accepted)
                {
                    _target = target;
                    SetMode(mode);
                }
            }
            return Task.FromResult(0);
        }

        public override Task SetChannelsAsyncInner(ushort? channel1 = null, ushort? channel2 = null, ushort? channel3 = null, ushort? channel4 = null, ushort? channel5 = null, ushort? channel6 = null, ushort? channel7 = null, ushort? channel8 = null, ushort? channel9 = null, ushort? channel10 = null, ushort? channel11 = null, ushort? channel12 = null, ushort? channel13 = null, ushort? channel14 = null, ushort? channel15 = null, ushort? channel16 = null)
        {
            Channel1 = channel1 ?? Channel1;
            Channel2 = channel2 ?? Channel2;
            Channel3 = channel3 ?? Channel3;
            Channel4 = channel4 ?? Channel4;
            Channel5 = channel5 ?? Channel5;
            Channel6 = channel6 ?? Channel6;
            Channel7 = channel7 ?? Channel7;
            Channel8 = channel8 ?? Channel8;
            return Task.FromResult(0);
        }

        public override Task<float> GetParamAsync(string paramName, int millisecondsTimeout = -1)
        {
            return Task.FromResult(GetParam(paramName));
        }

        private float GetParam(string paramName)
        {
            lock (_params)
            {
                _params.TryGetValue(paramName, out float value);
                return value;
            }
        }

        public override Task SetParamAsync(string paramName, float value, int millisecondsTimeout = -1)
        {
            lock (_params)
            {
                _params[paramName] = value;
            }
            return Task.FromResult(0);
        }

        /// <summary>
        /// 写入航线, 按顺序编号
        /// </summary>
        public override Task<MissionReadWriteResult> WriteMissionListAsync(IList<IMission> missions, int? millisecondsTimeout = null)
        {
            lock (_lock)
            {
                _missions.Clear();
                for (int i = 0; i < missions.Count; i++)
                {
                    missions[i].Sequence = (ushort)i;
                    _missions.Add(Copy(missions[i]));
                }
                MissionCount = (ushort)_missions.Count;
                CurrentMissionSeq = 0;
            }
            return Task.FromResult(MissionReadWriteResult.CreateSucceededResult());
        }

        public override Task WriteMissionAsync(IMission mission)
        {
            lock (_lock)
            {
                _missions.RemoveAll(m => m.Sequence == mission.Sequence);
                _missions.Add(Copy(mission));
                MissionCount = (ushort)_missions.Count;
            }
            return Task.FromResult(0);
        }

        public override Task<MissionReadWriteResult> ReadMissionListAsync(int? millisecondsTimeout = null)
        {
            List<IMission> missions;
            lock (_lock)
            {
                missions = _missions.OrderBy(m => m.Sequence).Select(Copy).ToList();
            }
            foreach (var m in missions)
            {
                OnMissionItemReceived(m);
            }
            return Task.FromResult(MissionReadWriteResult.CreateSucceededReadingResult(missions));
        }

        private static IMission Copy(IMission m)
        {
            return new Mission
            {
                Command = m.Command, Sequence = m.Sequence, Latitude = m.Latitude, Longitude = m.Longitude, Altitude = m.Altitude,
                Param1 = m.Param1, Param2 = m.Param2, Param3 = m.Param3, Param4 = m.Param4
            };
        }
    }
}
