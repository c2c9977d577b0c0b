using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using DorreVia.Tests.FlightControl;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.Protocols.MAVLink;
using Xunit;

namespace DorreVia.Tests.Copter
{
    public class LinkTests
    {
        [Fact]
        public async Task Udp_connection_hands_out_one_datagram_over_several_reads()
        {
            int port = Payloads.Ports.FreeUdp();
            var connection = new UdpConnection("127.0.0.1", Payloads.Ports.FreeUdp(), port);
            await connection.OpenAsync();
            using (var sender = new UdpClient())
            {
                sender.Send(new byte[] { 1, 2, 3, 4, 5 }, 5, "127.0.0.1", port);
            }
            var buffer = new byte[8];
            var token = new CancellationTokenSource(30000).Token;
            Assert.Equal(3, await connection.ReadAsync(buffer, 0, 3, token));
            Assert.Equal(2, await connection.ReadAsync(buffer, 3, 3, token));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 0, 0, 0 }, buffer);
            connection.Close();
        }

        [Fact]
        public async Task Mission_read_without_an_answer_ends_in_timeout()
        {
            var copter = new EHCopter(new UdpConnection("127.0.0.1", Payloads.Ports.FreeUdp()), false, false);
            await copter.ConnectAsync();
            var result = await copter.ReadMissionListAsync(300);
            Assert.Equal(MissionReadWriteResultType.Timeout, result.Type);
            await copter.DisconnectAsync();
        }

        [Fact]
        public async Task A_log_block_in_a_trimmed_mavlink_2_frame_is_saved_and_a_cancelled_download_ends_the_transfer()
        {
            using (var drone = new ConnectionTests.CopterEnd())
            {
                var copter = new EHCopter(drone.Link(), false, false);
                await copter.ConnectAsync();
                // a subscriber that throws leaves the copter's read loop running
                copter.InternalCopter.PacketReceived += (s, p) => { if (p.MessageId == MSG.HEARTBEAT) throw new InvalidOperationException(); };
                var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                var download = copter.GetLogFile(new LogFileListItem { Id = 1, Size = 10 }, dir, "log1.bin", false, new CancellationTokenSource());
                var request = drone.Socket.ReceiveAsync();
                Assert.True(request.Wait(30000), "no LOG_REQUEST_DATA");
                var gcs = request.Result.RemoteEndPoint;
                var heartbeat = MavlinkCodec.Pack(0, 1, 1, MSG.HEARTBEAT, new byte[9]);
                drone.Socket.Send(heartbeat, heartbeat.Length, gcs);
                // LOG_DATA (CRC_EXTRA 134) as a MAVLink 2 drone sends it: the block's trailing zero bytes cut off the payload
                var frame = new byte[] { 0xFD, 14, 0, 0, 1, 1, 1, MSG.LOG_DATA, 0, 0, 0, 0, 0, 0, 1, 0, 10, 1, 2, 3, 4, 5, 6, 7, 0, 0 };
                ushort crc = MavlinkCodec.Crc(new byte[] { 134 }, 0, 1, MavlinkCodec.Crc(frame, 1, 23));
                frame[24] = (byte)crc;
                frame[25] = (byte)(crc >> 8);
                drone.Socket.Send(frame, frame.Length, gcs);
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 0, 0, 0 }, File.ReadAllBytes(await download));
                Directory.Delete(dir, true);

                // the finished and the cancelled download each end the drone's log transfer
                var cancelled = new CancellationTokenSource();
                cancelled.Cancel();
                await Assert.ThrowsAsync<TaskCanceledException>(() => copter.GetLogFile(new LogFileListItem { Id = 2, Size = 10 }, dir, "log2.bin", false, cancelled));
                int ends = 0;
                while (ends < 2)
                {
                    var receive = drone.Socket.ReceiveAsync();
                    if (await Task.WhenAny(receive, Task.Delay(30000)) != receive) break;
                    if (receive.Result.Buffer[5] == MSG.LOG_REQUEST_END) ends++;
                }
                Assert.Equal(2, ends);
                await copter.DisconnectAsync();
            }
        }
    }
}
