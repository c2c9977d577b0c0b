using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using GalaSoft.MvvmLight.Ioc;
using MavlinkDrone;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;

namespace DorreVia.Tests.Parameters
{
    /// <summary>
    /// The all-parameters tab (FullParamsViewModel: read, compare with an .ini through its file dialog, edit a value) on
    /// the stand-in drone; the PID settings run through CopterPIDSettingViewModel.
    /// </summary>
    [Collection("Players")]   // Mono's file dialog on the X display, as the players
    public class ParameterTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        [Fact]
        public async Task All_parameters_are_read_with_their_metadata_a_compare_writes_nothing_and_an_edited_value_is_written()
        {
            if (!SimpleIoc.Default.IsRegistered<ParameterMetaDataSource>()) SimpleIoc.Default.Register<ParameterMetaDataSource>();
            SimpleIoc.Default.GetInstance<ParameterMetaDataSource>().InitData();   // as StartViewModel
            var ini = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
            File.WriteAllText(ini, "RTL_ALT,3000\n");
            using (var drone = new Drone(0))
            {
                var model = await ConnectModel(drone, UiContext.Shared);
                var vm = new FullParamsViewModel { SelectedCopterEty = model };
                try
                {
                    vm.ReadParamsCommand.Execute(null);
                    WaitFor(() => !vm.IsGettingOrSavingParams, "parameters read");
                    Assert.Equal(15, vm.ParamList.Count);
                    var rtlAlt = vm.ParamList.Single(p => p.Name == "RTL_ALT");
                    Assert.Equal((1500f, "RTL Altitude", "0 8000"), (rtlAlt.Value, rtlAlt.Intro.DisplayName, rtlAlt.Intro.Range));
                    Assert.Null(vm.ParamList.Single(p => p.Name == "SYSID_MYGCS").Intro);

                    // the drone's value changed since the list was read: the compare shows the .ini's and writes nothing
                    await model.Copter.SetParamAsync("RTL_ALT", 1800);
                    Players.PlayerRun.AnswerFileDialog(vm.ParamCompareCommand, ini);   // "Compare with .ini"
                    Assert.Equal(3000f, rtlAlt.ComparedValue);
                    Assert.Equal(1800f, await model.Copter.GetParamAsync("RTL_ALT"));

                    rtlAlt.Value = 2000;
                    WaitFor(() => !vm.IsGettingOrSavingParams, "edited value written");
                    Assert.Equal(2000f, await model.Copter.GetParamAsync("RTL_ALT"));
                }
                finally
                {
                    vm.Dispose();
                    File.Delete(ini);
                    await model.Copter.DisconnectAsync();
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
                var model = new CopterModel(UiContext.Shared) { Copter = copter };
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
