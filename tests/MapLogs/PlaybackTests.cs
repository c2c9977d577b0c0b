using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.Protocols.MAVLink;
using Xunit;

namespace DorreVia.Tests.MapLogs
{
    /// <summary>
    /// The playback window's job (MavlinkDataPlaybackViewModel without its window): open a recorded link file
    /// paused, play, pause, play on from where it stopped, and stop, with the playback copter decoding it.
    /// </summary>
    public class PlaybackTests : IDisposable
    {
        // PlaybackConnection reads "<sender> <time> <version>" from the file name
        private readonly string _file = Path.Combine(Path.GetTempPath(), $"W17{Guid.NewGuid():N} 18-30-00 1.mavlink");

        public void Dispose() => File.Delete(_file);

        /// <summary>A recorded flight: int64 start ticks, then [int32 ms][int32 length][link bytes] every 50 ms,
        /// the drone climbing 1 m a record.</summary>
        private void Record(int records)
        {
            using (var w = new BinaryWriter(File.Create(_file)))
            {
                w.Write(DateTime.Now.Ticks);
                for (int i = 0; i < records; i++)
                {
                    var frame = new List<byte>(MavlinkCodec.Pack((byte)i, 1, 1, MSG.HEARTBEAT,
                        MavlinkCodec.Payload(p => { p.Write(4u); p.Write((byte)2); p.Write((byte)3); p.Write((byte)MAV_MODE_FLAG.SAFETY_ARMED); p.Write((byte)4); p.Write((byte)3); })));
                    for (int k = 0; k < 16; k++)   // ~600 bytes a record: the copter's 4 KB reads return every few records
                    {
                        frame.AddRange(MavlinkCodec.Pack((byte)i, 1, 1, MSG.GLOBAL_POSITION_INT, MavlinkCodec.Payload(p =>
                        {
                            p.Write((uint)(i * 50)); p.Write(225431000); p.Write(1140579000); p.Write(i * 1000); p.Write(i * 1000);
                            p.Write((short)0); p.Write((short)0); p.Write((short)0); p.Write((ushort)0);
                        })));
                    }
                    w.Write(i * 50);
                    w.Write(frame.Count);
                    w.Write(frame.ToArray());
                }
            }
        }

        private static void WaitUntil(Func<bool> condition, string what, int ms = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out: " + what);
                Thread.Sleep(20);
            }
        }

        [Fact]
        public async Task ReplayWithPlayPauseAndStop()
        {
            Record(40);
            var connection = new PlaybackConnection { FileName = _file, AutoPlay = false };
            var states = new List<PlaybackPlayState>();
            connection.PlayStateChanged += (s, e) => states.Add(connection.State);
            var copter = new PlaybackEHCopter(connection);
            try
            {
                await copter.ConnectAsync();                      // LoadFileCommand: loaded, paused at the start
                Assert.Equal((PlaybackPlayState.Paused, 40, 0), (connection.State, connection.MaxPosition, connection.Posision));

                connection.Play(0);                               // PlayCommand
                WaitUntil(() => copter.Altitude > 0, "climb played");
                Assert.Equal(FlightMode.GUIDED, copter.Mode);
                connection.Pause();                               // PauseCommand
                Thread.Sleep(200);
                int pausedAt = connection.Posision;
                Thread.Sleep(400);
                Assert.Equal(pausedAt, connection.Posision);
                Assert.True(pausedAt < 40, $"paused at {pausedAt}, alt {copter.Altitude}, states {string.Join(",", states)}");

                connection.Play(connection.Posision);             // SliderMouseLeftButtonUpCommand: play on from here
                WaitUntil(() => connection.Posision == 40, "end of the file");
                WaitUntil(() => copter.Altitude == 39, "last record decoded");

                connection.Close();                               // window closing: stop
                Assert.Equal(new List<PlaybackPlayState> { PlaybackPlayState.Paused, PlaybackPlayState.Playing, PlaybackPlayState.Paused, PlaybackPlayState.Playing, PlaybackPlayState.Stopped }, states);
            }
            finally
            {
                await copter.DisconnectAsync();
            }
        }
    }
}
