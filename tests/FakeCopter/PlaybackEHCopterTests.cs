using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Managers;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace DorreVia.Tests.FakeCopter
{
    public class PlaybackEHCopterTests
    {
        /// <summary>
        /// Hands on the drone's link and writes what the copter reads in the playback file's form:
        /// int64 start ticks, then per read [int32 ms][int32 length][bytes].
        /// </summary>
        private class RecordingConnection : IConnection
        {
            private readonly IConnection _inner;
            private readonly BinaryWriter _file;
            private readonly Stopwatch _clock = Stopwatch.StartNew();

            public RecordingConnection(IConnection inner, string fileName)
            {
                _inner = inner;
                _file = new BinaryWriter(File.Create(fileName));
                _file.Write(DateTime.Now.Ticks);
            }

            public event EventHandler<ExceptionThrownEventArgs> ExceptionThrown { add { } remove { } }
            public event EventHandler<MavlinkDataEventArgs> ReceivedMavlinkData { add { } remove { } }
            public bool IsRaisedReceivedDataEvent { get; set; }
            public bool IsOpen => _inner.IsOpen;
            public string SuggestedId => _inner.SuggestedId;
            public string SuggestedName => _inner.SuggestedName;
            public Task OpenAsync() => _inner.OpenAsync();
            public Task WriteAsync(byte[] buffer, int offset, int count) => _inner.WriteAsync(buffer, offset, count);

            public void Close()
            {
                _inner.Close();
                lock (_file) _file.Dispose();
            }

            public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token)
            {
                int n = await _inner.ReadAsync(buffer, offset, count, token).ConfigureAwait(false);
                lock (_file)
                {
                    if (n > 0 && _file.BaseStream.CanWrite)
                    {
                        _file.Write((int)_clock.ElapsedMilliseconds);
                        _file.Write(n);
                        _file.Write(buffer, offset, n);
                    }
                }
                return n;
            }
        }

        [Fact]
        public async Task ARecordedLinkFileReplaysIntoPositionAndMode()
        {
            // PlaybackConnection takes "<sender> <time> <version>" from the file name
            string file = Path.Combine(Path.GetTempPath(), $"Drone{Guid.NewGuid():N} 18-30-00 1.mavlink");
            using (var drone = new Drone(0))
            {
                var live = new EHCopter(new RecordingConnection(new UdpConnection("127.0.0.1", drone.Port), file));
                await live.ConnectAsync();
                await FakeCopterTests.WaitUntil(() => live.HeartbeatCount > 0, "live heartbeat");
                await live.UnlockAsync();
                Assert.True(await live.TakeOffAsync(3));
                await FakeCopterTests.WaitUntil(() => live.Altitude > 2, "live take-off");
                await live.DisconnectAsync();
            }

            var connection = new PlaybackConnection { FileName = file, AutoPlay = true };
            var playback = new PlaybackEHCopter(connection);
            try
            {
                await playback.ConnectAsync();
                Assert.True(connection.IsOpen && connection.MaxPosition > 0);
                await FakeCopterTests.WaitUntil(() => connection.Posision == connection.MaxPosition, "end of playback", 20000);
                await FakeCopterTests.WaitUntil(() => playback.Altitude > 2, "recorded climb decoded");
                Assert.Equal(FlightMode.GUIDED, playback.Mode);
                Assert.True(playback.IsUnlocked);
                Assert.Equal(22.5431, playback.Latitude, 5);
                Assert.Equal(114.0579, playback.Longitude, 5);
            }
            finally
            {
                await playback.DisconnectAsync();
                File.Delete(file);
            }
        }

        [Fact]
        public async Task ABrokenRecordIsReportedAndNothingReplays()
        {
            string file = Path.Combine(Path.GetTempPath(), $"Drone{Guid.NewGuid():N} 18-30-00 1.mavlink");
            using (var w = new BinaryWriter(File.Create(file)))
            {
                w.Write(DateTime.Now.Ticks);
                w.Write(0);
                w.Write(1000); // longer than what follows
                w.Write(new byte[10]);
            }
            var connection = new PlaybackConnection { FileName = file, AutoPlay = true };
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
                File.Delete(file);
            }
        }
    }
}
