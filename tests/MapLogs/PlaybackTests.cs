using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.Protocols.MAVLink;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.MapLogs
{
    /// <summary>
    /// The playback window's job through MavlinkDataPlaybackViewModel (a stand-in window): open a recorded link file
    /// paused, play, pause, play on from where it stopped, and stop on closing, with the playback copter decoding it.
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

        [Fact]
        public async Task ReplayWithPlayPauseAndStop()
        {
            Record(40);
            var vm = new MavlinkDataPlaybackViewModel();
            CopterModel started = null, stopped = null;
            Messenger.Default.Register<StartToPlaybackCopterMvvmMsg>(this, m => started = m.CopterModel);
            Messenger.Default.Register<StopToPlayBackCopterMvvmMsg>(this, m => stopped = m.CopterModel);
            var win = new Window();
            try
            {
                vm.ViewLoadedCommand.Execute(win);   // the playback copter goes to the flight screen
                var copter = Assert.IsType<PlaybackEHCopter>(started.Copter);

                // LoadFileCommand after its file dialog: the file, loaded paused at the start
                var connection = Assert.IsType<PlaybackConnection>(copter.Connection);
                connection.FileName = _file;
                connection.AutoPlay = false;
                await copter.ConnectAsync();
                Assert.Equal((PlaybackPlayState.Paused, 40, 0), (vm.State, connection.MaxPosition, vm.Position));

                vm.PlayCommand.Execute(null);
                WaitFor(() => copter.Altitude > 0, "climb played");
                Assert.Equal((PlaybackPlayState.Playing, FlightMode.GUIDED, true), (vm.State, copter.Mode, copter.IsUnlocked));
                Assert.Equal((22.5431, 114.0579), (Math.Round(copter.Latitude, 5), Math.Round(copter.Longitude, 5)));
                vm.PauseCommand.Execute(null);
                Assert.Equal(PlaybackPlayState.Paused, vm.State);
                Thread.Sleep(200);
                int pausedAt = vm.Position;
                Thread.Sleep(400);
                Assert.Equal(pausedAt, vm.Position);
                Assert.True(pausedAt < 40, $"paused at {pausedAt}");

                vm.SliderMouseLeftButtonUpCommand.Execute(null);   // the slider let go: play on from its position
                WaitFor(() => vm.Position == 40, "end of the file");
                WaitFor(() => copter.Altitude == 39, "last record decoded");

                win.Close();   // stops the playback and frees the copter
                WaitFor(() => stopped != null, "playback copter released");
                Assert.Same(started, stopped);
                Assert.Equal((PlaybackPlayState.Stopped, false), (vm.State, copter.IsConnected));
            }
            finally
            {
                Messenger.Default.Unregister(this);
            }
        }

        [Fact]
        public async Task ClosingWhilePausedEndsAPendingRead()
        {
            Record(3);
            var connection = new PlaybackConnection { FileName = _file, AutoPlay = false };
            await connection.OpenAsync();
            var read = Task.Run(() => connection.ReadAsync(new byte[4096], 0, 4096, CancellationToken.None));
            Thread.Sleep(200);
            connection.Close();
            Assert.Same(read, await Task.WhenAny(read, Task.Delay(30000)));
        }

        [Fact]
        public async Task ABrokenRecordIsReportedAndNothingReplays()
        {
            using (var w = new BinaryWriter(File.Create(_file)))
            {
                w.Write(DateTime.Now.Ticks);
                w.Write(0);
                w.Write(1000); // longer than what follows
                w.Write(new byte[10]);
            }
            var connection = new PlaybackConnection { FileName = _file, AutoPlay = true };
            Exception thrown = null;
            connection.ExceptionThrown += (s, e) => thrown = e.Exception;
            var playback = new PlaybackEHCopter(connection);
            try
            {
                await playback.ConnectAsync();
                Assert.IsType<InvalidDataException>(thrown);
                Assert.False(connection.IsOpen);
                Assert.Equal(0UL, playback.HeartbeatCount);
            }
            finally
            {
                await playback.DisconnectAsync();
            }
        }
    }
}
