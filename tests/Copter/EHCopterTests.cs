using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.FileTransfer;
using PrireRa.Geography;
using PrireRa.Protocols.MAVLink;
using Xunit;

namespace DorreVia.Tests.Copter
{
    public class EHCopterTests : IDisposable
    {
        private readonly Drone _drone = new Drone(0);
        private readonly EHCopter _copter;

        public EHCopterTests()
        {
            _copter = new EHCopter(new UdpConnection("127.0.0.1", _drone.Port));
            _copter.ConnectAsync().Wait(5000);
        }

        public void Dispose()
        {
            _copter.DisconnectAsync().Wait(5000);
            _drone.Dispose();
        }

        private void WaitFor(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, $"timed out: {_copter.State} {_copter.Mode} alt {_copter.Altitude} unlocked {_copter.IsUnlocked}");
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void Connect_over_udp_receives_heartbeat_position_and_battery()
        {
            var heartbeats = 0;
            _copter.HeartbeatReceived += (s, e) => heartbeats++;
            WaitFor(() => heartbeats > 0 && _copter.Latitude != 0 && _copter.PowerBattery.BatteryPer > 0);
            Assert.True(_copter.IsAbsolutelyConnected);
            Assert.Equal(22.5431, _copter.Latitude, 5);
            Assert.Equal(114.0579, _copter.Longitude, 5);
            Assert.Equal(CopterState.Locked, _copter.State);
            Assert.True(_copter.PowerBattery.Voltage > 14);
        }

        [Fact]
        public async Task Unlock_take_off_return_and_land_are_acknowledged()
        {
            var acks = new List<PrireraCopter.CommandAckEventArgs>();
            _copter.InternalCopter.ReceivedCommandAck += (s, e) => { lock (acks) acks.Add(e); };
            var texts = new List<string>();
            _copter.GotLogData += (s, e) => { lock (texts) texts.Add(_copter.StatusText); };
            WaitFor(() => _copter.HeartbeatCount > 0);

            await _copter.UnlockAsync();
            Assert.True(await _copter.TakeOffAsync(3));
            WaitFor(() => _copter.Altitude > 2.9 && _copter.State == CopterState.Guided);
            await _copter.ReturnToLaunchAsync();
            WaitFor(() => _copter.Mode == FlightMode.RTL);
            await _copter.LandAsync();
            WaitFor(() => _copter.Mode == FlightMode.LAND);
            WaitFor(() => !_copter.IsUnlocked && _copter.Altitude < 0.1);

            var expected = new[] { MAV_CMD.COMPONENT_ARM_DISARM, MAV_CMD.DO_SET_MODE, MAV_CMD.NAV_TAKEOFF, MAV_CMD.NAV_RETURN_TO_LAUNCH, MAV_CMD.NAV_LAND };
            Assert.Equal(expected, acks.Select(a => a.Command).ToArray());
            Assert.All(acks, a => Assert.Equal(MAV_RESULT.ACCEPTED, a.Result));
            Assert.Contains("Arming motors", texts);
        }

        [Fact]
        public async Task Take_off_is_refused_while_locked()
        {
            WaitFor(() => _copter.HeartbeatCount > 0);
            Assert.False(await _copter.TakeOffAsync(3));
            Assert.Equal(CopterState.Locked, _copter.State);
        }

        [Fact]
        public async Task Reads_all_parameters_and_sets_one()
        {
            WaitFor(() => _copter.HeartbeatCount > 0);
            var parameters = new Dictionary<string, float?>();
            await _copter.GetParamListAsync((name, value) => parameters[name] = value);
            Assert.Equal(11, parameters.Count);
            Assert.Equal(1500f, parameters["RTL_ALT"]);

            await _copter.SetParamAsync("RTL_ALT", 2000);
            Assert.Equal(2000f, await _copter.GetParamAsync("RTL_ALT"));
            await Assert.ThrowsAsync<TimeoutException>(() => _copter.GetParamAsync("NO_SUCH_PARAM", 200));
        }

        [Fact]
        public async Task Writes_a_mission_and_reads_it_back()
        {
            WaitFor(() => _copter.HeartbeatCount > 0);
            var missions = new List<IMission>
            {
                new Mission { Command = FlightCommand.Waypoint, Latitude = 22.5431, Longitude = 114.0579 },
                new Mission { Command = FlightCommand.TakeOff, Altitude = 20 },
                new Mission { Command = FlightCommand.Waypoint, Latitude = 22.5441234, Longitude = 114.0591234, Altitude = 30, Param1 = 5 },
                new Mission { Command = FlightCommand.ReturnToLaunch },
            };
            var written = await _copter.WriteMissionListAsync(missions);
            Assert.Equal(MissionReadWriteResultType.Succeeded, written.Type);

            var read = await _copter.ReadMissionListAsync();
            Assert.Equal(MissionReadWriteResultType.Succeeded, read.Type);
            var back = read.Missions.ToList();
            Assert.Equal(missions.Select(m => m.Command), back.Select(m => m.Command));
            Assert.Equal(22.5441234, back[2].Latitude, 7);
            Assert.Equal(114.0591234, back[2].Longitude, 7);
            Assert.Equal(30f, back[2].Altitude);
            Assert.Equal(5f, back[2].Param1);
            Assert.Equal((ushort)3, back[3].Sequence);
        }

        [Fact]
        public async Task Auto_entered_in_the_air_heads_for_item_1_not_the_initialize_item()
        {
            WaitFor(() => _copter.HeartbeatCount > 0 && _copter.Latitude != 0);
            double lat = _copter.Latitude + 0.0002, lng = _copter.Longitude;
            var missions = new List<IMission>
            {
                new Mission { Command = FlightCommand.Waypoint },   // item 0: the initialize item, at 0,0
                new Mission { Command = FlightCommand.Waypoint, Latitude = lat, Longitude = lng, Altitude = 5 },
            };
            Assert.Equal(MissionReadWriteResultType.Succeeded, (await _copter.WriteMissionListAsync(missions)).Type);
            await _copter.UnlockAsync();
            Assert.True(await _copter.TakeOffAsync(5));
            WaitFor(() => _copter.Altitude > 4.9);

            await _copter.AutoAsync();
            WaitFor(() => _copter.Mode == FlightMode.AUTO && GeographyUtils.CalcDistance2D(_copter.Latitude, _copter.Longitude, lat, lng) < 1, 30);
        }

        [Fact]
        public async Task Reads_the_log_list_and_downloads_a_log()
        {
            WaitFor(() => _copter.HeartbeatCount > 0);
            await _copter.UnlockAsync();
            Assert.True(await _copter.TakeOffAsync(2));
            WaitFor(() => _copter.IsUnlocked && _copter.Altitude > 1.9);
            await _copter.LandAsync();
            WaitFor(() => !_copter.IsUnlocked);

            var logs = new List<LogFileListItem>();
            await _copter.GetLogFileInfoList(new CancellationTokenSource(), item => { logs.Add(item); return Task.FromResult(0); });
            Assert.Equal(new ushort[] { 1, 2 }, logs.Select(l => l.Id));

            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var file = await _copter.GetLogFile(logs[1], dir, "log2.bin", false, new CancellationTokenSource());
            var text = File.ReadAllText(file);
            Assert.Equal(logs[1].Size, (uint)new FileInfo(file).Length);
            Assert.StartsWith("MavlinkDrone log 2 armed", text);
            Assert.True(logs[1].Size > 90, text);
            Directory.Delete(dir, true);
        }
    
        [Fact]
        public async Task Sends_a_firmware_file()
        {
            WaitFor(() => _copter.HeartbeatCount > 0);
            var file = Path.GetTempFileName();
            var data = Enumerable.Range(0, 1000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(file, data);
            var result = await _copter.SendFileAsync(FileType.Firmware, file, 10000, null);
            File.Delete(file);
            Assert.Equal(FileTransferResult.Succeeded, result);
            Assert.Equal(data, _drone.Files["/Firmware" + Path.GetExtension(file)]);
        }

        [Fact]
        public async Task Sends_an_ota_package_board_by_board()
        {
            WaitFor(() => _copter.HeartbeatCount > 0);
            var file = Path.GetTempFileName();
            var data = Enumerable.Range(0, 700).Select(i => (byte)(i * 3)).ToArray();
            File.WriteAllBytes(file, data);
            var result = await _copter.SendOTAFileAsync(file, 2, "SN1", new[] { 300, 400, 0, 0 }, 10000, null);
            File.Delete(file);
            Assert.Equal(FileTransferResult.Succeeded, result);
            var ext = Path.GetExtension(file);
            Assert.Equal(data.Take(300), _drone.Files["/OTAUpdateFile/SN1/1" + ext]);
            Assert.Equal(data.Skip(300), _drone.Files["/OTAUpdateFile/SN1/2" + ext]);
        }

        [Fact]
        public async Task Payload_command_over_can_gets_the_boards_reply()
        {
            WaitFor(() => _copter.HeartbeatCount > 0);
            await _copter.GetCANDataAsync(0x70, new byte[] { 0x00, 0x00, 0x04, 0x01, 0x00, 0x00, 0x47, 0x54 }, 8, 5000);
            var state = await _copter.GetCANDataAsync(0x70, new byte[] { 0x00, 0x01, 0x04, 0x00, 0x00, 0x00, 0x47, 0x54 }, 8, 5000);
            Assert.Equal(new byte[] { 0x70, 0x01, 0x04, 0x01 }, state.Take(4));
        }

        [Fact]
        public async Task Payload_command_times_out_to_null_when_nothing_answers()
        {
            using (var silent = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            {
                var copter = new EHCopter(new UdpConnection("127.0.0.1", ((System.Net.IPEndPoint)silent.Client.LocalEndPoint).Port), false, false);
                await copter.ConnectAsync();
                var started = DateTime.Now;
                Assert.Null(await copter.GetCANDataAsync(51, new byte[8], 8, 500));
                Assert.InRange((DateTime.Now - started).TotalMilliseconds, 400, 5000);
                await copter.DisconnectAsync();
            }
        }
    }
}
