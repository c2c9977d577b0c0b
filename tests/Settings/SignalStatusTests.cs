using System;
using System.Threading.Tasks;
using Microsoft.WindowsAPICodePack.ApplicationServices;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.Settings
{
    /// <summary>
    /// The status bar's SignalStatusViewModel: once its view is loaded, the clock ticks and the battery level is reported
    /// (this machine's, or 100 where it has no battery).
    /// </summary>
    public class SignalStatusTests
    {
        [Fact]
        public async Task LoadedViewShowsClockAndBattery()
        {
            var vm = new SignalStatusViewModel();
            vm.ViewLoadCommand.Execute(null);
            Assert.True(await CloudLoginTests.WaitAsync(() => vm.CurrentTime > DateTime.MinValue));
            var first = vm.CurrentTime;
            Assert.True(await CloudLoginTests.WaitAsync(() => vm.CurrentTime > first));
            vm.Dispose();
            // the level the Code Pack reads from this machine's battery; it throws where there is none
            int level = 100;
            try { level = PowerManager.BatteryLifePercent; } catch (InvalidOperationException) { }
            Assert.Equal(level, vm.BatteryRemainPercent);
        }
    }
}
