using System;
using System.Threading.Tasks;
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
            var first = DateTime.MinValue;
            for (int i = 0; i < 300 && (first == DateTime.MinValue || vm.CurrentTime == first); i++)
            {
                if (first == DateTime.MinValue) first = vm.CurrentTime;
                await Task.Delay(100);
            }
            vm.Dispose();

            Assert.True(vm.CurrentTime > first && first > DateTime.MinValue);
            Assert.InRange(vm.BatteryRemainPercent, 1, 100);
        }
    }
}
