using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.Protocols.MAVLink;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.Copter
{
    /// <summary>
    /// The copter re-asks for what a lossy link lost.
    /// </summary>
    public class LossyLinkTests
    {
        /// <summary>
        /// UDP link that loses the first datagram holding the given message, either way (one frame a datagram).
        /// </summary>
        private class LosingConnection : IConnection
        {
            private readonly UdpConnection _inner;
            private readonly byte _lose;
            private bool _lost;

            public LosingConnection(UdpConnection inner, byte lose)
            {
                _inner = inner;
                _lose = lose;
            }

            public event EventHandler<ExceptionThrownEventArgs> ExceptionThrown;
            public event EventHandler<MavlinkDataEventArgs> ReceivedMavlinkData;
            public bool IsRaisedReceivedDataEvent { get; set; }
            public bool IsOpen => _inner.IsOpen;
            public string SuggestedId => _inner.SuggestedId;
            public string SuggestedName => _inner.SuggestedName;
            public void Close() => _inner.Close();
            public Task OpenAsync() => _inner.OpenAsync();

            public Task WriteAsync(byte[] buffer, int offset, int count)
            {
                if (_lost || count < 6 || buffer[offset + 5] != _lose)
                {
                    return _inner.WriteAsync(buffer, offset, count);
                }
                _lost = true;
                return Task.FromResult(0);
            }

            public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token)
            {
                while (true)
                {
                    int n = await _inner.ReadAsync(buffer, offset, count, token);
                    if (_lost || n < 6 || buffer[offset + 5] != _lose)
                    {
                        return n;
                    }
                    _lost = true;
                }
            }
        }

        private static Task<EHCopter> ConnectAsync(Drone drone, byte lose) =>
            ConnectToDrone(new LosingConnection(new UdpConnection("127.0.0.1", drone.Port), lose));

        // a lost value is read again by its index, a lost list request is sent again
        [Theory]
        [InlineData(MSG.PARAM_VALUE)]
        [InlineData(MSG.PARAM_REQUEST_LIST)]
        public async Task A_lost_parameter_or_parameter_list_request_is_asked_for_again(byte lose)
        {
            using (var drone = new Drone(0))
            {
                var copter = await ConnectAsync(drone, lose);
                var names = new List<string>();
                await copter.GetParamListAsync((name, value) => names.Add(name));
                Assert.Equal(15, names.Count);
                Assert.Contains("SYSID_THISMAV", names);
                await copter.DisconnectAsync();
            }
        }

        [Fact]
        public async Task A_lost_log_chunk_is_asked_for_again()
        {
            using (var drone = new Drone(0))
            {
                var copter = await ConnectAsync(drone, MSG.LOG_DATA);
                var logs = new List<LogFileListItem>();
                await copter.GetLogFileInfoList(new CancellationTokenSource(), item => { logs.Add(item); return Task.FromResult(0); });
                var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                var file = await copter.GetLogFile(logs[0], dir, "log1.bin", false, new CancellationTokenSource());
                var text = File.ReadAllText(file);
                Assert.StartsWith("MavlinkDrone log 1 boot SYSID_THISMAV=1", text);
                Assert.EndsWith("CIRCLE_RATE=20\n", text);
                Directory.Delete(dir, true);
                await copter.DisconnectAsync();
            }
        }
    }
}
