using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.Parameters
{
    /// <summary>
    /// The full parameter list (FullParamsViewModel is WPF: a CollectionView, compare/save through file dialogs) runs the
    /// classes under it as the view model joins them; the PID settings run through CopterPIDSettingViewModel.
    /// </summary>
    public class ParameterTests
    {
        [Fact]
        public async Task Full_parameter_list_is_read_from_the_drone_and_described_by_the_shipped_metadata()
        {
            var metaData = new ParameterMetaDataSource();
            metaData.InitData();
            using (var drone = new Drone(0))
            {
                var copter = await ConnectToDrone(new UdpConnection("127.0.0.1", drone.Port));
                try
                {
                    var list = new List<FullParamModel>();
                    await copter.GetParamListAsync((id, value) =>
                    {
                        var full = new FullParamModel { Name = id, Value = value.GetValueOrDefault(0), OldValue = value.GetValueOrDefault(0) };
                        if (metaData.TryGetValue(full.Name, out ParameterMetaDataSource.Item item)) full.Intro = item;
                        list.Add(full);
                    });
                    Assert.Equal(15, list.Count);
                    var rtlAlt = list.Single(p => p.Name == "RTL_ALT");
                    Assert.Equal(1500f, rtlAlt.Value);
                    Assert.Equal("RTL Altitude", rtlAlt.Intro.DisplayName);
                    Assert.Equal("0 8000", rtlAlt.Intro.Range);
                    Assert.Null(list.Single(p => p.Name == "SYSID_MYGCS").Intro);
                    Assert.Null(metaData["FS_GCS_ENABLE"].Range);
                    Assert.StartsWith("0:Disabled", metaData["FS_GCS_ENABLE"].Values);

                    // one parameter written and read back by name; a name the drone lacks times out
                    await copter.SetParamAsync("RTL_ALT", 2000);
                    Assert.Equal(2000f, await copter.GetParamAsync("RTL_ALT"));
                    await Assert.ThrowsAsync<TimeoutException>(() => copter.GetParamAsync("NO_SUCH_PARAM", 200));
                }
                finally
                {
                    await copter.DisconnectAsync();
                }
            }
        }

        [Fact]
        public async Task PID_settings_read_the_gains_from_the_copter_and_save_the_changed_one()
        {
            using (var copter = new PrireRa.Copters.FakeCopter(10, 100))
            {
                await copter.ConnectAsync();
                await copter.SetParamAsync("ATC_RAT_PIT_P", 0.135f);
                var model = new CopterModel(new SynchronizationContext()) { Copter = copter };
                // the gains of a current firmware, as FlightTimerViewModel gives them to the copter model
                typeof(CopterModel).GetProperty(nameof(CopterModel.PIDParams)).SetValue(model, new NewPIDParams());
                var vm = new CopterPIDSettingViewModel { SelectedCopterEty = model };
                try
                {
                    vm.ReadParamsCommand.Execute(null);
                    WaitFor(() => !vm.IsGettingOrSavingParams, "gains read");
                    var pitch = ((NewPIDParams)vm.SelectedPIDParams).ATC_RAT_PIT_P;
                    Assert.Equal((0.135f, false), (pitch.Value, pitch.IsModified));

                    pitch.Value = 0.2f;
                    Assert.True(pitch.IsModified);
                    vm.SaveParamsCommand.Execute(null);
                    WaitFor(() => !vm.IsGettingOrSavingParams, "changed gain saved");
                    Assert.Equal((0.2f, false), (pitch.OldValue, pitch.IsModified));
                    Assert.Equal(0.2f, await copter.GetParamAsync("ATC_RAT_PIT_P"));
                }
                finally
                {
                    vm.Dispose();
                }
            }
        }
    }
}
