// Stand-in for the drone (an ArduCopter flight controller) that DorreVia's EHCopter talks to over MAVLink v1 (v2 frames for CAN_FRAME):
// a small simulated quadcopter on a UDP port of 127.0.0.1 (heartbeat, telemetry, commands with ACK,
// parameters, missions, logs, payload boards on CAN, a camera with an SD card, its versions, receiver pairing, and the
// forwarding server's copter-id exchange in front of it). It answers the last address it heard from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PrireRa.Protocols.MAVLink;

namespace MavlinkDrone
{
    public class Drone : IDisposable
    {
        private const byte SysId = 1, CompId = 1, BatteryComponentId = 180;
        private const uint STABILIZE = 0, AUTO = 3, GUIDED = 4, LOITER = 5, RTL = 6, LAND = 9;
        private static readonly uint[] KnownModes = { 0, 2, 3, 4, 5, 6, 7, 9, 16, 17 };
        private const double MetersPerDegree = 111320;

        private readonly UdpClient _udp;
        private readonly MavlinkParser _parser = new MavlinkParser();
        private readonly object _lock = new object();
        private readonly Timer _timer;
        private readonly DateTime _boot = DateTime.UtcNow;
        private IPEndPoint _gcs;
        private byte _seq;
        private int _ticks;

        private bool _armed;
        private uint _mode = STABILIZE;
        private double _lat, _lon;
        private readonly double _homeLat, _homeLon;
        private float _alt, _targetAlt, _climb, _groundSpeed, _heading;
        private double? _goLat, _goLon;
        private bool _paused;
        private float _battery = 100;
        private int _streamRate, _photos;
        private bool _recording;
        private readonly ushort[] _override = new ushort[8];

        private readonly List<string> _paramNames = new List<string>();
        private readonly Dictionary<string, float> _params = new Dictionary<string, float>();
        private List<byte[]> _mission = new List<byte[]>();
        private byte[][] _upload;
        private ushort _missionCurrent;
        private readonly List<List<byte>> _logs = new List<List<byte>>();
        private readonly List<uint> _logTimes = new List<uint>();

        public int Port { get; }

        /// <summary>Satellites in the GPS fix it reports (fewer than 4: no position fix, as indoors).</summary>
        public byte Satellites { get; set; } = 14;

        /// <summary>Bootloader version in its AUTOPILOT_VERSION (major &lt;&lt; 12 | minor &lt;&lt; 8 | patch: 2.1.5).</summary>
        public uint BootloaderVersion { get; set; } = 0x2105;

        /// <summary>Version its battery (component 180) reports in AUTOPILOT_VERSION (22.2 V, type 'A').</summary>
        public int BatteryVersion { get; set; } = 222 << 8 | 'A';

        /// <summary>Paired with the ground station's radio; unpaired it sends nothing until MAV_CMD_START_RX_PAIR pairs it.</summary>
        public bool Paired { get; set; } = true;

        /// <summary>Seconds a receiver pairing takes, from MAV_CMD_START_RX_PAIR to its acceptance.</summary>
        public int PairingSeconds { get; set; } = 5;

        /// <summary>Copter id the forwarding server in front of it knows it by; set, it asks the ground station for the id
        /// ("CopterID?") and passes none of the drone's messages on until it hears "CopterID=" that id. Null: a direct link.</summary>
        public string CopterId { get; set; }

        /// <summary>Last PWM output command (DO_LAND_START, as this firmware takes it): channel, enabled, pulse width and
        /// seconds, second pulse width and seconds.</summary>
        public float[] PwmOutput { get; private set; }

        public Drone(int port, double lat = 22.5431, double lon = 114.0579)
        {
            _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            Port = ((IPEndPoint)_udp.Client.LocalEndPoint).Port;
            _lat = _homeLat = lat;
            _lon = _homeLon = lon;
            foreach (var p in new[] { "SYSID_THISMAV=1", "SYSID_MYGCS=255", "RTL_ALT=1500", "WPNAV_SPEED=500", "WPNAV_SPEED_UP=250", "WPNAV_SPEED_DN=150", "RTL_ALT_FINAL=0", "FS_GCS_ENABLE=0", "PILOT_SPEED_UP=250", "LAND_SPEED=50", "BATT_CAPACITY=10000", "FENCE_ENABLE=0", "ARMING_CHECK=1", "CIRCLE_RADIUS=1000", "CIRCLE_RATE=20" })
            {
                var kv = p.Split('=');
                _paramNames.Add(kv[0]);
                _params[kv[0]] = float.Parse(kv[1]);
            }
            NewLog("boot " + string.Join(" ", _paramNames.Select(n => n + "=" + _params[n])));
            new Thread(ReceiveLoop) { IsBackground = true }.Start();
            _timer = new Timer(_ => Tick(), null, 100, 100);
        }

        public static void Main(string[] args)
        {
            // named arguments: unpaired, id=COPTERID, payloads=SN[:version],…; the others are port [lat lon]
            var named = args.Where(a => a == "unpaired" || a.StartsWith("id=") || a.StartsWith("payloads=")).ToArray();
            args = args.Except(named).ToArray();
            int port = args.Length > 0 ? int.Parse(args[0]) : 14550;
            var drone = args.Length > 2 ? new Drone(port, double.Parse(args[1]), double.Parse(args[2])) : new Drone(port);
            drone.Paired = !named.Contains("unpaired");
            drone.CopterId = named.Where(a => a.StartsWith("id=")).Select(a => a.Substring(3)).FirstOrDefault();
            foreach (var payloads in named.Where(a => a.StartsWith("payloads="))) drone.Payloads.AddRange(payloads.Substring(9).Split(','));
            Console.WriteLine("MavlinkDrone listening on 127.0.0.1:" + drone.Port + (drone.Payloads.Count > 0 ? ", payload boards " + string.Join(" ", drone.Payloads) : ""));
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose()
        {
            _timer.Dispose();
            _udp.Close();
        }

        private void ReceiveLoop()
        {
            while (true)
            {
                byte[] data;
                var from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    data = _udp.Receive(ref from);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (NullReferenceException) when (_udp.Client == null) // Mono: closed before Receive began
                {
                    return;
                }
                catch (SocketException)
                {
                    if (_udp.Client == null) return;
                    continue;
                }
                lock (_lock)
                {
                    _gcs = from;
                    foreach (var packet in _parser.Parse(data, 0, data.Length))
                    {
                        if (!LinkMessage(packet))
                        {
                            Handle(packet.MessageId, packet.Reader());
                        }
                    }
                }
            }
        }

        private void Send(int msgId, Action<BinaryWriter> write, byte compId = CompId, bool unlinked = false)
        {
            if (_gcs == null || !Linked && !unlinked) return;
            var frame = MavlinkCodec.Pack(_seq++, SysId, compId, msgId, MavlinkCodec.Payload(write));
            try
            {
                _udp.Send(frame, frame.Length, _gcs);
            }
            catch (Exception)
            {
            }
        }

        private void Handle(int msgId, BinaryReader r)
        {
            switch (msgId)
            {
                case MSG.REQUEST_DATA_STREAM:
                    ushort rate = r.ReadUInt16();
                    r.ReadBytes(3);
                    _streamRate = r.ReadByte() == 1 ? Math.Max((int)rate, 1) : 0;
                    break;
                case MSG.COMMAND_LONG:
                    var p = Enumerable.Range(0, 7).Select(i => r.ReadSingle()).ToArray();
                    var cmd = (MAV_CMD)r.ReadUInt16();
                    var result = DoCommand(cmd, p);
                    Send(MSG.COMMAND_ACK, w => { w.Write((ushort)cmd); w.Write((byte)result); });
                    break;
                case MSG.RC_CHANNELS_OVERRIDE:
                    for (int i = 0; i < 8; i++)
                    {
                        ushort v = r.ReadUInt16();
                        if (v != ushort.MaxValue) _override[i] = v;
                    }
                    break;
                case MSG.PARAM_REQUEST_LIST:
                    for (int i = 0; i < _paramNames.Count; i++) SendParam(i);
                    break;
                case MSG.PARAM_REQUEST_READ:
                    short index = r.ReadInt16();
                    r.ReadBytes(2);
                    string name = MavlinkCodec.ReadChars(r, 16);
                    int at = index >= 0 ? index : _paramNames.IndexOf(name);
                    if (at >= 0 && at < _paramNames.Count) SendParam(at);
                    break;
                case MSG.PARAM_SET:
                    float value = r.ReadSingle();
                    r.ReadBytes(2);
                    string setName = MavlinkCodec.ReadChars(r, 16);
                    if (_params.ContainsKey(setName))
                    {
                        _params[setName] = value;
                        SendParam(_paramNames.IndexOf(setName));
                    }
                    break;
                case MSG.MISSION_COUNT:
                    ushort count = r.ReadUInt16();
                    _upload = new byte[count][];
                    RequestNextItem();
                    break;
                case MSG.MISSION_ITEM_INT:
                    ReceiveItem(r);
                    break;
                case MSG.MISSION_REQUEST_LIST:
                    Send(MSG.MISSION_COUNT, w => { w.Write((ushort)_mission.Count); w.Write(PrireraCopter.GcsSystemId); w.Write(PrireraCopter.GcsComponentId); });
                    break;
                case MSG.MISSION_REQUEST_INT:
                case MSG.MISSION_REQUEST:
                    ushort seq = r.ReadUInt16();
                    if (seq < _mission.Count) SendItem(seq);
                    break;
                case MSG.MISSION_SET_CURRENT:
                    ushort current = r.ReadUInt16();
                    if (current < _mission.Count) _missionCurrent = current;
                    Send(MSG.MISSION_CURRENT, w => w.Write(_missionCurrent));
                    break;
                case MSG.LOG_REQUEST_LIST:
                    for (int i = 0; i < _logs.Count; i++)
                    {
                        int id = i + 1;
                        Send(MSG.LOG_ENTRY, w => { w.Write(_logTimes[id - 1]); w.Write((uint)_logs[id - 1].Count); w.Write((ushort)id); w.Write((ushort)_logs.Count); w.Write((ushort)_logs.Count); });
                    }
                    break;
                case MSG.LOG_REQUEST_DATA:
                    SendLogData(r.ReadUInt32(), r.ReadUInt32(), r.ReadUInt16());
                    break;
                case MSG.FILE_TRANSFER_PROTOCOL:
                    Ftp(r.ReadBytes(254));
                    break;
                case MSG.SYSTEM_TIME:
                    SetCameraTime(r.ReadUInt64());
                    break;
                case MSG.CAN_FRAME:
                    uint canId = r.ReadUInt32();
                    r.ReadBytes(4);
                    Payload(canId, r.ReadBytes(8));
                    break;
            }
        }

        private MAV_RESULT DoCommand(MAV_CMD cmd, float[] p)
        {
            bool onGround = _alt < 0.5f;
            switch (cmd)
            {
                case MAV_CMD.COMPONENT_ARM_DISARM:
                    if (p[0] == 1)
                    {
                        if (!onGround || _battery < 10) return MAV_RESULT.FAILED;
                        if (!_armed) NewLog("armed");
                        _armed = true;
                        Text("Arming motors");
                        return MAV_RESULT.ACCEPTED;
                    }
                    if (!onGround && p[1] != 21196) return MAV_RESULT.DENIED;
                    Disarm();
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.NAV_TAKEOFF:
                    if (!_armed || _mode != GUIDED || !onGround) return MAV_RESULT.FAILED;
                    _targetAlt = p[6];
                    _goLat = _goLon = null;
                    Text("Takeoff to " + p[6] + "m");
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.NAV_LAND:
                    return SetMode(LAND);
                case MAV_CMD.NAV_RETURN_TO_LAUNCH:
                    return SetMode(RTL);
                case MAV_CMD.DO_SET_MODE:
                    return SetMode((uint)p[1]);
                case MAV_CMD.MISSION_START:
                    if (!_armed || _mission.Count < 2) return MAV_RESULT.FAILED;
                    _missionCurrent = 1;
                    return SetMode(AUTO);
                case MAV_CMD.GET_HOME_POSITION:
                    Send(MSG.HOME_POSITION, w =>
                    {
                        w.Write((int)(_homeLat * 1e7)); w.Write((int)(_homeLon * 1e7)); w.Write(50000);
                        for (int i = 0; i < 10; i++) w.Write(0f);
                    });
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.DO_DIGICAM_CONTROL:
                    if (SdFreeMiB < PhotoMiB) return MAV_RESULT.FAILED;
                    Text("Photo " + ++_photos);
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.VIDEO_START_CAPTURE:
                case MAV_CMD.VIDEO_STOP_CAPTURE:
                    bool start = cmd == MAV_CMD.VIDEO_START_CAPTURE;
                    if (_recording == start) return MAV_RESULT.TEMPORARILY_REJECTED;
                    _recording = start;
                    if (start) _recordStart = DateTime.UtcNow;
                    else _videoMiB += (float)(DateTime.UtcNow - _recordStart).TotalSeconds * VideoMiBPerSecond;
                    Text(start ? "Video started" : "Video stopped");
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.SET_CAMERA_MODE:
                    return _recording ? MAV_RESULT.TEMPORARILY_REJECTED : MAV_RESULT.ACCEPTED;
                case MAV_CMD.REQUEST_CAMERA_CAPTURE_STATUS:
                    SendCaptureStatus();
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.REQUEST_STORAGE_INFORMATION:
                    SendStorage();
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.UAVCAN_GET_NODE_INFO:
                    SendPayloadBoards();
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.AIRFRAME_CONFIGURATION:
                    // as ArduCopter's landing gear: 0 deploys it, 1 retracts it
                    Text(p[1] == 0 ? "LandingGear: DEPLOY" : "LandingGear: RETRACT");
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.PREFLIGHT_REBOOT_SHUTDOWN:
                    return _armed ? MAV_RESULT.DENIED : MAV_RESULT.ACCEPTED;
                case MAV_CMD.REQUEST_MESSAGE:
                    if ((int)p[0] != MSG.AUTOPILOT_VERSION) return MAV_RESULT.UNSUPPORTED;
                    SendVersion(CompId, 0, BootloaderVersion);
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.DO_PAUSE_CONTINUE:
                    if (_mode != GUIDED) return MAV_RESULT.FAILED;
                    _paused = p[0] == 0;
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.DO_LAND_START:
                    PwmOutput = p.Take(6).ToArray();
                    return MAV_RESULT.ACCEPTED;
                default:
                    return MAV_RESULT.UNSUPPORTED;
            }
        }

        private MAV_RESULT SetMode(uint mode)
        {
            if (!KnownModes.Contains(mode)) return MAV_RESULT.DENIED;
            if (_mode != mode) Text("Mode " + mode);
            _mode = mode;
            _paused = false;
            if (mode == GUIDED) _targetAlt = _alt;
            // as ArduCopter: item 0 is home and never flown, AUTO starts at item 1
            if (mode == AUTO && _missionCurrent == 0 && _mission.Count > 1) _missionCurrent = 1;
            return MAV_RESULT.ACCEPTED;
        }

        private void Disarm()
        {
            if (_armed) Text("Disarming motors");
            _armed = false;
            _climb = _groundSpeed = 0;
        }

        private void Text(string text, bool unlinked = false)
        {
            Send(MSG.STATUSTEXT, w => { w.Write((byte)6); w.Write(MavlinkCodec.Chars(text, 50)); }, CompId, unlinked);
        }

        private void SendParam(int index)
        {
            string name = _paramNames[index];
            Send(MSG.PARAM_VALUE, w => { w.Write(_params[name]); w.Write((ushort)_paramNames.Count); w.Write((ushort)index); w.Write(MavlinkCodec.Chars(name, 16)); w.Write((byte)9); });
        }

        private void RequestNextItem()
        {
            int next = Array.FindIndex(_upload, i => i == null);
            if (next < 0)
            {
                _mission = _upload.ToList();
                _upload = null;
                _missionCurrent = 0;
                Send(MSG.MISSION_ACK, w => { w.Write(PrireraCopter.GcsSystemId); w.Write(PrireraCopter.GcsComponentId); w.Write((byte)MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED); });
                return;
            }
            Send(MSG.MISSION_REQUEST_INT, w => { w.Write((ushort)next); w.Write(PrireraCopter.GcsSystemId); w.Write(PrireraCopter.GcsComponentId); });
        }

        private void ReceiveItem(BinaryReader r)
        {
            var payload = r.ReadBytes(37);
            ushort seq = BitConverter.ToUInt16(payload, 28);
            if (payload[35] == 2)
            {
                // 引导模式飞往点(ArduPilot 的 current=2 约定)
                bool ok = _mode == GUIDED && _armed;
                if (ok)
                {
                    _goLat = BitConverter.ToInt32(payload, 16) / 1e7;
                    _goLon = BitConverter.ToInt32(payload, 20) / 1e7;
                    _targetAlt = BitConverter.ToSingle(payload, 24);
                }
                Send(MSG.MISSION_ACK, w => { w.Write(PrireraCopter.GcsSystemId); w.Write(PrireraCopter.GcsComponentId); w.Write((byte)(ok ? 0 : 1)); });
                return;
            }
            if (_upload == null || seq >= _upload.Length) return;
            _upload[seq] = payload;
            RequestNextItem();
        }

        private void SendItem(ushort seq)
        {
            var payload = (byte[])_mission[seq].Clone();
            payload[32] = PrireraCopter.GcsSystemId;
            payload[33] = PrireraCopter.GcsComponentId;
            payload[35] = (byte)(seq == _missionCurrent ? 1 : 0);
            Send(MSG.MISSION_ITEM_INT, w => w.Write(payload));
        }

        private void NewLog(string header)
        {
            _logs.Add(new List<byte>(Encoding.ASCII.GetBytes("MavlinkDrone log " + (_logs.Count + 1) + " " + header + "\n")));
            _logTimes.Add((uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds);
        }

        private void SendLogData(uint ofs, uint count, ushort id)
        {
            if (id < 1 || id > _logs.Count) return;
            var log = _logs[id - 1];
            uint end = (uint)Math.Min((long)log.Count, (long)ofs + count);
            do
            {
                int n = (int)Math.Min(90, end > ofs ? end - ofs : 0);
                var chunk = new byte[90];
                log.CopyTo((int)Math.Min(ofs, (uint)log.Count), chunk, 0, n);
                uint at = ofs;
                Send(MSG.LOG_DATA, w => { w.Write(at); w.Write(id); w.Write((byte)n); w.Write(chunk); });
                ofs += (uint)n;
            } while (ofs < end);
        }

        /// <summary>
        /// Files written over MAVLink FTP, by path.
        /// </summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        private readonly Dictionary<uint, byte[]> _payloadSet = new Dictionary<uint, byte[]>();

        // Payload board on the CAN bus: data[1] is the sub-command, even = set (kept per CAN id), odd = read back;
        // the answer is on the same id: the id in byte 0, the sub-command, then the kept setting.
        private void Payload(uint id, byte[] data)
        {
            var answer = (byte[])data.Clone();
            if (id == 112 && data[1] == 4)
            {
                answer[2] = (byte)(_armed ? 0 : 1); // ball camera PTZ calibration: refused while the motors run
            }
            else if (data[1] % 2 == 0)
            {
                _payloadSet[id] = data;
            }
            else if (_payloadSet.TryGetValue(id, out var kept))
            {
                Buffer.BlockCopy(kept, 2, answer, 2, 6);
            }
            answer[0] = (byte)id;
            Send(MSG.CAN_FRAME, w => { w.Write(id); w.Write(PrireraCopter.GcsSystemId); w.Write(PrireraCopter.GcsComponentId); w.Write((byte)0); w.Write((byte)8); w.Write(answer); });
        }

        /// <summary>
        /// Payload boards on the CAN bus: SN code, or SN:major.minor.commit for its firmware (default 1.0.0);
        /// the same SN twice is one payload with two sub-boards.
        /// </summary>
        public List<string> Payloads { get; } = new List<string>();

        // UAVCAN_NODE_INFO for each board (name = SN code), before the command's ACK
        private void SendPayloadBoards()
        {
            foreach (var board in Payloads)
            {
                var parts = board.Split(':');
                var version = (parts.Length > 1 ? parts[1] : "1.0.0").Split('.').Select(uint.Parse).ToArray();
                Send(MSG.UAVCAN_NODE_INFO, w =>
                {
                    w.Write((ulong)(DateTime.UtcNow - _boot).Ticks / 10); w.Write((uint)(DateTime.UtcNow - _boot).TotalSeconds); w.Write(version[2]);
                    w.Write(MavlinkCodec.Chars(parts[0], 80)); w.Write((byte)1); w.Write((byte)0); w.Write(new byte[16]);
                    w.Write((byte)version[0]); w.Write((byte)version[1]);
                });
            }
        }

        // The camera's SD card: photos and recorded video fill it.
        private const float SdTotalMiB = 32768, PhotoMiB = 5, VideoMiBPerSecond = 2;
        private float _videoMiB;
        private DateTime _recordStart;

        // free space on the camera's SD card; the card is full below one photo
        private float SdFreeMiB => Math.Max(0, SdTotalMiB - _photos * PhotoMiB - _videoMiB);

        private void SendStorage()
        {
            float free = SdFreeMiB;
            Send(MSG.STORAGE_INFORMATION, w =>
            {
                w.Write((uint)(DateTime.UtcNow - _boot).TotalMilliseconds); w.Write(SdTotalMiB); w.Write(SdTotalMiB - free); w.Write(free);
                w.Write(90f); w.Write(40f); w.Write((byte)1); w.Write((byte)1); w.Write((byte)2);
            });
        }

        private void SendCaptureStatus()
        {
            float free = SdFreeMiB;
            Send(MSG.CAMERA_CAPTURE_STATUS, w =>
            {
                w.Write((uint)(DateTime.UtcNow - _boot).TotalMilliseconds); w.Write(0f);
                w.Write((uint)(_recording ? (DateTime.UtcNow - _recordStart).TotalMilliseconds : 0)); w.Write(free < PhotoMiB ? 0f : free);
                w.Write((byte)0); w.Write((byte)(_recording ? 1 : 0));
            });
        }

        // SYSTEM_TIME from the ground station sets the camera's clock, which the drone reports
        private void SetCameraTime(ulong unixMicroseconds)
        {
            var time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks((long)unixMicroseconds * 10);
            Text("Camera time " + time.ToString("yyyy-MM-dd HH:mm:ss") + " UTC");
        }

        private string _ftpPath;
        private List<byte> _ftpFile;
        private byte[] _ftpLastReply;

        // MAVLink FTP server: CreateFile(6), WriteFile(7), TerminateSession(1), ResetSessions(2); the answer carries seq+1
        private void Ftp(byte[] req)
        {
            ushort seq = BitConverter.ToUInt16(req, 3);
            if (_ftpLastReply != null && BitConverter.ToUInt16(_ftpLastReply, 3) == (ushort)(seq + 1))
            {
                Send(MSG.FILE_TRANSFER_PROTOCOL, w => w.Write(_ftpLastReply)); // repeated request: same answer
                return;
            }
            byte session = req[5], opcode = req[6], size = req[7];
            uint offset = BitConverter.ToUInt32(req, 11);
            byte error = 0;
            switch (opcode)
            {
                case 6:
                    _ftpPath = Encoding.ASCII.GetString(req, 15, size);
                    _ftpFile = new List<byte>();
                    break;
                case 7:
                    if (_ftpFile == null || session != 1) { error = 4; break; }
                    while (_ftpFile.Count < offset + size) _ftpFile.Add(0);
                    for (int i = 0; i < size; i++) _ftpFile[(int)offset + i] = req[15 + i];
                    break;
                case 1:
                case 2:
                    if (_ftpFile != null)
                    {
                        Files[_ftpPath] = _ftpFile.ToArray();
                        Text("Received " + _ftpPath + " " + _ftpFile.Count + " bytes");
                    }
                    _ftpFile = null;
                    break;
                default:
                    error = 7;
                    break;
            }
            var reply = (byte[])req.Clone();
            reply[0] = 0; reply[1] = PrireraCopter.GcsSystemId; reply[2] = PrireraCopter.GcsComponentId;
            BitConverter.GetBytes((ushort)(seq + 1)).CopyTo(reply, 3);
            reply[5] = 1;
            reply[6] = (byte)(error == 0 ? 128 : 129);
            reply[7] = (byte)(error == 0 ? 0 : 1);
            reply[8] = opcode;
            reply[15] = error;
            _ftpLastReply = reply;
            Send(MSG.FILE_TRANSFER_PROTOCOL, w => w.Write(reply));
        }

        private bool Linked => Paired && (CopterId == null || _copterIdHeard == CopterId);
        private string _copterIdHeard;
        private int _pairingTicks;

        // AUTOPILOT_VERSION of a component: flight_sw_version, middleware_sw_version (the bootloader's)
        private void SendVersion(byte compId, uint flightSw, uint bootloader)
        {
            Send(MSG.AUTOPILOT_VERSION, w => { w.Write(0UL); w.Write(0UL); w.Write(flightSw); w.Write(bootloader); w.Write(new byte[36]); }, compId);
        }

        // The link's own messages: the copter id from the ground station (STATUSTEXT "CopterID=ID"), receiver pairing
        // (START_RX_PAIR, cancelled by COMMAND_CANCEL), and a request to the battery component. Until the link is up
        // (paired, and the id heard where one is set) the drone still hears the ground station but sends only these answers.
        private bool LinkMessage(MavlinkPacket packet)
        {
            var r = packet.Reader();
            switch (packet.MessageId)
            {
                case MSG.STATUSTEXT:
                    r.ReadByte();
                    string text = MavlinkCodec.ReadChars(r, 50);
                    if (!text.StartsWith("CopterID=")) return false;
                    _copterIdHeard = text.Substring(9);
                    return true;
                case MSG.COMMAND_LONG:
                    float p1 = r.ReadSingle();
                    r.ReadBytes(24);
                    var cmd = (MAV_CMD)r.ReadUInt16();
                    r.ReadByte();
                    if (r.ReadByte() == BatteryComponentId)
                    {
                        if (cmd == MAV_CMD.REQUEST_MESSAGE && (int)p1 == MSG.AUTOPILOT_VERSION) SendVersion(BatteryComponentId, (uint)BatteryVersion, 0);
                        return true;
                    }
                    if (cmd != MAV_CMD.START_RX_PAIR) return false;
                    _pairingTicks = PairingSeconds * 10;
                    PairingAck(MAV_RESULT.IN_PROGRESS);
                    return true;
                case MSG.COMMAND_CANCEL:
                    if ((MAV_CMD)r.ReadUInt16() != MAV_CMD.START_RX_PAIR || _pairingTicks == 0) return true;
                    _pairingTicks = 0;
                    PairingAck(MAV_RESULT.CANCELLED);
                    return true;
            }
            return false;
        }

        // the answer to START_RX_PAIR, sent while the link is not up yet
        private void PairingAck(MAV_RESULT result)
        {
            Send(MSG.COMMAND_ACK, w => { w.Write((ushort)MAV_CMD.START_RX_PAIR); w.Write((byte)result); }, CompId, true);
        }

        // Pairing takes PairingSeconds, as a receiver binds; the forwarding server asks for the copter id each second until it has the right one.
        private void LinkTick()
        {
            if (_pairingTicks > 0 && --_pairingTicks == 0)
            {
                Paired = true;
                PairingAck(MAV_RESULT.ACCEPTED);
            }
            if (Paired && !Linked && _ticks % 10 == 0)
            {
                Text("CopterID?", true);
            }
        }

        private void Tick()
        {
            lock (_lock)
            {
                _ticks++;
                LinkTick();
                Fly(0.1f);
                if (_armed && _ticks % 10 == 0)
                {
                    _logs[_logs.Count - 1].AddRange(Encoding.ASCII.GetBytes(string.Format("{0:F1} {1:F7} {2:F7} {3:F2} {4}\n", (DateTime.UtcNow - _boot).TotalSeconds, _lat, _lon, _alt, _mode)));
                }
                if (_ticks % 10 == 0)
                {
                    Send(MSG.HEARTBEAT, w =>
                    {
                        w.Write(_mode); w.Write((byte)2); w.Write((byte)3);
                        w.Write((byte)(MAV_MODE_FLAG.CUSTOM_MODE_ENABLED | (_armed ? MAV_MODE_FLAG.SAFETY_ARMED : 0)));
                        w.Write((byte)(_armed ? 4 : 3)); w.Write((byte)3);
                    });
                }
                if (_streamRate > 0 && _ticks % Math.Max(1, 10 / _streamRate) == 0)
                {
                    SendTelemetry();
                }
            }
        }

        private void Fly(float dt)
        {
            if (!_armed) return;
            _battery = Math.Max(0, _battery - dt * 100000f / (_params["BATT_CAPACITY"] * 360f));
            float up = _params["PILOT_SPEED_UP"] / 100, down = _params["LAND_SPEED"] / 100, speed = _params["WPNAV_SPEED"] / 100;
            _climb = 0;
            _groundSpeed = 0;
            switch (_mode)
            {
                case GUIDED:
                    if (_paused) break;
                    Climb(_targetAlt, up, dt);
                    if (_goLat.HasValue && _climb == 0) MoveTo(_goLat.Value, _goLon.Value, speed, dt);
                    break;
                case LAND:
                    Climb(0, down, dt);
                    break;
                case RTL:
                    float rtlAlt = _params["RTL_ALT"] / 100;
                    if (Distance(_homeLat, _homeLon) > 1)
                    {
                        if (_alt < rtlAlt) Climb(rtlAlt, up, dt);
                        else MoveTo(_homeLat, _homeLon, speed, dt);
                    }
                    else
                    {
                        Climb(0, down, dt);
                    }
                    break;
                case AUTO:
                    FlyMission(up, down, speed, dt);
                    break;
            }
            if (_alt <= 0 && (_mode == LAND || _mode == RTL))
            {
                Disarm();
            }
        }

        private void FlyMission(float up, float down, float speed, float dt)
        {
            if (_missionCurrent >= _mission.Count) return;
            var item = _mission[_missionCurrent];
            var cmd = (MAV_CMD)BitConverter.ToUInt16(item, 30);
            double lat = BitConverter.ToInt32(item, 16) / 1e7, lon = BitConverter.ToInt32(item, 20) / 1e7;
            float z = BitConverter.ToSingle(item, 24);
            bool reached;
            switch (cmd)
            {
                case MAV_CMD.NAV_TAKEOFF:
                    reached = Climb(z, up, dt);
                    break;
                case MAV_CMD.NAV_WAYPOINT:
                    reached = Climb(z, up, dt) && MoveTo(lat, lon, speed, dt);
                    break;
                case MAV_CMD.NAV_LAND:
                    reached = Climb(0, down, dt);
                    break;
                case MAV_CMD.NAV_RETURN_TO_LAUNCH:
                    SetMode(RTL);
                    return;
                default:
                    reached = true;
                    break;
            }
            if (reached)
            {
                ushort done = _missionCurrent++;
                Send(MSG.MISSION_ITEM_REACHED, w => w.Write(done));
                if (cmd == MAV_CMD.NAV_LAND) Disarm();
            }
        }

        private bool Climb(float target, float rate, float dt)
        {
            float step = Math.Min(Math.Abs(target - _alt), rate * dt);
            _alt += Math.Sign(target - _alt) * step;
            _climb = Math.Sign(target - _alt) * rate;
            return Math.Abs(target - _alt) < 0.01f;
        }

        private double Distance(double lat, double lon)
        {
            double n = (lat - _lat) * MetersPerDegree, e = (lon - _lon) * MetersPerDegree * Math.Cos(_lat * Math.PI / 180);
            return Math.Sqrt(n * n + e * e);
        }

        private bool MoveTo(double lat, double lon, float speed, float dt)
        {
            double dist = Distance(lat, lon);
            if (dist < 0.5) return true;
            double f = Math.Min(1, speed * dt / dist);
            _heading = (float)((Math.Atan2((lon - _lon) * Math.Cos(_lat * Math.PI / 180), lat - _lat) * 180 / Math.PI + 360) % 360);
            _lat += (lat - _lat) * f;
            _lon += (lon - _lon) * f;
            _groundSpeed = speed;
            return false;
        }

        private void SendTelemetry()
        {
            uint ms = (uint)(DateTime.UtcNow - _boot).TotalMilliseconds;
            int lat = (int)(_lat * 1e7), lon = (int)(_lon * 1e7), altMsl = (int)((50 + _alt) * 1000);
            double yaw = _heading * Math.PI / 180;
            Send(MSG.SYS_STATUS, w =>
            {
                w.Write(0x2Fu); w.Write(0x2Fu); w.Write(0x2Fu); w.Write((ushort)300);
                w.Write((ushort)(14000 + 2800 * _battery / 100)); w.Write((short)(_armed ? 1500 : 50));
                for (int i = 0; i < 6; i++) w.Write((ushort)0);
                w.Write((sbyte)_battery);
            });
            Send(MSG.GPS_RAW_INT, w =>
            {
                w.Write((ulong)ms * 1000); w.Write(lat); w.Write(lon); w.Write(altMsl);
                w.Write((ushort)80); w.Write((ushort)120); w.Write((ushort)(_groundSpeed * 100)); w.Write((ushort)(_heading * 100));
                w.Write((byte)(Satellites < 4 ? 1 : 3)); w.Write(Satellites);
            });
            Send(MSG.ATTITUDE, w => { w.Write(ms); w.Write(0f); w.Write(_groundSpeed > 0 ? -0.1f : 0f); w.Write((float)(yaw > Math.PI ? yaw - 2 * Math.PI : yaw)); w.Write(0f); w.Write(0f); w.Write(0f); });
            Send(MSG.GLOBAL_POSITION_INT, w =>
            {
                double rad = _heading * Math.PI / 180;
                w.Write(ms); w.Write(lat); w.Write(lon); w.Write(altMsl); w.Write((int)(_alt * 1000));
                w.Write((short)(_groundSpeed * 100 * Math.Cos(rad))); w.Write((short)(_groundSpeed * 100 * Math.Sin(rad))); w.Write((short)(-_climb * 100));
                w.Write((ushort)(_heading * 100));
            });
            Send(MSG.VFR_HUD, w => { w.Write(_groundSpeed); w.Write(_groundSpeed); w.Write(50 + _alt); w.Write(_climb); w.Write((short)_heading); w.Write((ushort)(_armed ? 50 : 0)); });
            Send(MSG.RC_CHANNELS, w =>
            {
                w.Write(ms);
                for (int i = 0; i < 18; i++) w.Write((ushort)(i < 8 && _override[i] != 0 ? _override[i] : i == 2 ? 1000 : 1500));
                w.Write((byte)8); w.Write((byte)255);
            });
            Send(MSG.MISSION_CURRENT, w => w.Write(_missionCurrent));
        }
    }
}
