using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using Xunit;

namespace DorreVia.Tests.MapLogs
{
    /// <summary>
    /// The log list's job, as LogListViewModel runs it without its WPF window: list the drone's logs and mark the
    /// downloaded ones, download one into FSLOG/ under LogFileNameHelper's name, then list FSLOG/ again.
    /// </summary>
    public class LogListTests : IDisposable
    {
        private readonly Drone _drone = new Drone(0);
        private readonly EHCopter _copter;
        private readonly string _fslog = Path.Combine(Path.GetTempPath(), "w17-" + Guid.NewGuid().ToString("N"), "FSLOG");

        public LogListTests()
        {
            _copter = new EHCopter(new UdpConnection("127.0.0.1", _drone.Port));
            _copter.ConnectAsync().Wait(5000);
        }

        public void Dispose()
        {
            _copter.DisconnectAsync().Wait(5000);
            _drone.Dispose();
            Directory.Delete(Path.GetDirectoryName(_fslog), true);
        }

        [Fact]
        public async Task ListAndDownloadALogIntoFslog()
        {
            var items = new List<LogFileListItem>();
            await _copter.GetLogFileInfoList(new CancellationTokenSource(5000), r =>
            {
                Assert.False(LogFileNameHelper.CheckIfDownloaded(r.Id, r.timeUtc, r.Size, _fslog, out _));
                items.Add(r);
                return Task.FromResult(0);
            });
            var item = Assert.Single(items);

            await _copter.StopAllCopterDataAsync();
            var filename = LogFileNameHelper.ConstructLogFilename(DateTime.Now, item.Id, item.timeUtc);
            var log = await _copter.GetLogFile(item, _fslog, filename, false, new CancellationTokenSource(10000));

            Assert.StartsWith("MavlinkDrone log 1 boot", File.ReadAllText(log));
            Assert.True(LogFileNameHelper.CheckIfDownloaded(item.Id, item.timeUtc, item.Size, _fslog, out var found));
            Assert.Equal(log, found);
            var local = Assert.Single(Directory.GetFiles(_fslog, LogFileNameHelper.GetSearchFilter()));
            var restored = LogFileNameHelper.ConstructLogItemByFileName(local);
            Assert.Equal((item.Id, item.timeUtc, item.Size, item.TimeUtc), (restored.Id, restored.timeUtc, restored.Size, restored.TimeUtc));

            // a file cut short is not a downloaded log: the list offers it again
            File.WriteAllBytes(log, new byte[item.Size - 1]);
            Assert.False(LogFileNameHelper.CheckIfDownloaded(item.Id, item.timeUtc, item.Size, _fslog, out _));
        }
    }
}
