using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.MapLogs
{
    /// <summary>
    /// The log list's job through LogListViewModel (the WPF stand-ins in place of its window): list the selected
    /// drone's logs, download one into FSLOG/ (the progress window closes itself when done), list FSLOG/.
    /// </summary>
    public class LogListTests : IDisposable
    {
        // no GPS fix: with one, the copter model would move its map marker, WPF
        private readonly Drone _drone = new Drone(0) { Satellites = 0 };
        private readonly string _fslog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FSLOG");

        public void Dispose()
        {
            _drone.Dispose();
            if (Directory.Exists(_fslog)) Directory.Delete(_fslog, true);
        }

        [Fact]
        public async Task ListAndDownloadALogIntoFslog()
        {
            if (Directory.Exists(_fslog)) Directory.Delete(_fslog, true);
            var copter = await ConnectToDrone(new UdpConnection("127.0.0.1", _drone.Port));
            var vm = new LogListViewModel { SelectedCopterEty = new CopterModel(UiContext.Shared) { Copter = copter } };
            try
            {
                vm.RefreshDroneListCommand.Execute(null);
                WaitFor(() => !vm.IsLoadingDroneLogList, "drone's log list");
                var context = Assert.Single(vm.DroneLogFileItems);
                Assert.Equal((false, true), (context.IsDownloaded, context.IsShowedCheckBox));

                // the row's download button; the command waits in the progress window until the download closes it
                var download = Task.Run(() => OnContext(UiContext.Shared, () => vm.DownloadTargetLogCommand.Execute(new FrameworkElement { DataContext = context })));
                Assert.Same(download, await Task.WhenAny(download, Task.Delay(30000)));
                WaitFor(() => !vm.IsLoadingDroneLogItem, "download finished");

                Assert.Equal((true, false), (context.IsDownloaded, context.IsShowedCheckBox));
                Assert.Equal(_fslog, Path.GetDirectoryName(context.Filename));
                Assert.StartsWith("MavlinkDrone log 1 boot", File.ReadAllText(context.Filename));
                Assert.Equal(context.Filename, Assert.Single(vm.DownloadedLogFileItems).Filename);
                // its own local tab lists the downloaded log once
                vm.TabControlSelectedIndex = 1;
                vm.RefreshLocalListCommand.Execute(null);
                Assert.Equal(context.Filename, Assert.Single(vm.DownloadedLogFileItems).Filename);

                // the local tab lists FSLOG/ once, with the log's id, time and size read back from its file name
                var local = new LogListViewModel { TabControlSelectedIndex = 1 };
                local.RefreshLocalListCommand.Execute(null);
                var item = Assert.Single(local.DownloadedLogFileItems).LogFileListItem;
                Assert.Equal((context.LogFileListItem.Id, context.LogFileListItem.timeUtc, context.LogFileListItem.Size), (item.Id, item.timeUtc, item.Size));

                // a file cut short is not a downloaded log: the drone's list offers it again
                File.WriteAllBytes(context.Filename, new byte[item.Size - 1]);
                vm.RefreshDroneListCommand.Execute(null);
                WaitFor(() => !vm.IsLoadingDroneLogList, "drone's log list again");
                Assert.Equal((false, true), (vm.DroneLogFileItems.Single().IsDownloaded, vm.DroneLogFileItems.Single().IsShowedCheckBox));

                // the progress window's and the list's Cancel: the copter ends a cancelled download or list in the
                // TaskCanceledException the view model catches to end its loading and restart the data streams
                var cancelled = new CancellationTokenSource();
                cancelled.Cancel();
                await Assert.ThrowsAsync<TaskCanceledException>(() => copter.GetLogFile(item, _fslog, "cancelled", false, cancelled));
                await Assert.ThrowsAsync<TaskCanceledException>(() => copter.GetLogFileInfoList(cancelled, r => Task.CompletedTask));
            }
            finally
            {
                vm.Dispose();
                await copter.DisconnectAsync();
            }
        }
    }
}
