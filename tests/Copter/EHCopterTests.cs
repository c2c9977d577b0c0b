using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.FileTransfer;
using PrireRa.Geography;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.Copter
{
    public class EHCopterTests : IDisposable
    {
        private readonly Drone _drone = new Drone(0);
        private readonly EHCopter _copter;

        public EHCopterTests()
        {
            _copter = new EHCopter(new UdpConnection("127.0.0.1", _drone.Port));
            Assert.True(_copter.ConnectAsync().Wait(30000));
            WaitFor(() => _copter.HeartbeatCount > 0, "the drone answers");
        }

        public void Dispose()
        {
            _copter.DisconnectAsync().Wait(30000);
            _drone.Dispose();
        }

        [Fact]
        public async Task Writes_a_mission_and_reads_it_back()
        {
            var missions = new List<IMission>
            {
                new Mission { Command = FlightCommand.Waypoint, Latitude = 22.5431, Longitude = 114.0579 },
                new Mission { Command = FlightCommand.TakeOff, Altitude = 20 },
                new Mission { Command = FlightCommand.Waypoint, Latitude = 22.5441234, Longitude = 114.0591234, Altitude = 30, Param1 = 5 },
                new Mission { Command = FlightCommand.ReturnToLaunch },
            };
            var written = await _copter.WriteMissionListAsync(missions, 30000);
            Assert.Equal(MissionReadWriteResultType.Succeeded, written.Type);

            var read = await _copter.ReadMissionListAsync(30000);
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
            WaitFor(() => _copter.Latitude != 0, "position");
            double lat = _copter.Latitude + 0.0002, lng = _copter.Longitude;
            var missions = new List<IMission>
            {
                new Mission { Command = FlightCommand.Waypoint },   // item 0: the initialize item, at 0,0
                new Mission { Command = FlightCommand.Waypoint, Latitude = lat, Longitude = lng, Altitude = 5 },
            };
            Assert.Equal(MissionReadWriteResultType.Succeeded, (await _copter.WriteMissionListAsync(missions, 30000)).Type);
            await _copter.UnlockAsync();
            Assert.True(await _copter.TakeOffAsync(5));
            WaitFor(() => _copter.Altitude > 4.9, "take-off");

            await _copter.AutoAsync();
            WaitFor(() => _copter.Mode == FlightMode.AUTO && GeographyUtils.CalcDistance2D(_copter.Latitude, _copter.Longitude, lat, lng) < 1, "item 1 reached");
        }

        [Fact]
        public async Task Sends_a_firmware_file()
        {
            var file = Path.GetTempFileName();
            var data = Enumerable.Range(0, 1000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(file, data);
            var result = await _copter.SendFileAsync(FileType.Firmware, file, 10000, null);
            File.Delete(file);
            Assert.Equal(FileTransferResult.Succeeded, result);
            Assert.Equal(data, _drone.Files["/Firmware" + Path.GetExtension(file)]);
        }

        [Fact]
        public async Task Payload_command_over_can_gets_the_boards_reply()
        {
            await _copter.GetCANDataAsync(0x70, new byte[] { 0x00, 0x00, 0x04, 0x01, 0x00, 0x00, 0x47, 0x54 }, 8, 30000);
            var state = await _copter.GetCANDataAsync(0x70, new byte[] { 0x00, 0x01, 0x04, 0x00, 0x00, 0x00, 0x47, 0x54 }, 8, 30000);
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
