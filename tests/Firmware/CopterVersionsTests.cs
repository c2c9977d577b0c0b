using System;
using System.IO;
using System.Threading.Tasks;
using MavlinkDrone;
using PrireRa.IndustryToolDesktop.ViewModel;
using DorreVia.Tests.FlightControl;
using Xunit;

namespace DorreVia.Tests.Firmware
{
    /// <summary>
    /// The versions the program reads from the copter over its link (AUTOPILOT_VERSION): the bootloader's, which a
    /// wireless .bin update needs, and the battery's.
    /// </summary>
    public class CopterVersionsTests
    {
        private readonly UiContext _ui = UiContext.Shared;

        [Fact]
        public async Task Bin_update_reads_a_new_enough_bootloader_and_sends_the_firmware_to_the_drone()
        {
            using (var drone = new Drone(0) { BootloaderVersion = 2 << 12 | 1 << 8 | 5, Satellites = 3 })
            {
                var model = await ConnectionTests.ConnectModel(drone, _ui);
                var file = Path.ChangeExtension(Path.GetTempFileName(), ".bin");
                var data = new byte[700];
                new Random(7).NextBytes(data);
                File.WriteAllBytes(file, data);
                var vm = new FCSFirmwareUpdateViewModel { CopterModel = model, FirmwareFilename = file };

                // the dialog's button runs the command on the UI thread: what its steps throw (such as the program's message
                // box when the autopilot doesn't answer its bootloader version within a second) is kept by the UI context
                ConnectionTests.OnContext(_ui, () => vm.UpdateFirmwareCommand.Execute(null));
                ConnectionTests.WaitFor(() => vm.SelectedTabIndex == 3, "firmware sent, waiting for the restart", 30,
                    () => $"tab {vm.SelectedTabIndex} {vm.Result} " + string.Join(" | ", _ui.Failed));
                Assert.Equal(data, drone.Files["/Killer.bin"]);
                File.Delete(file);
                await model.Copter.DisconnectAsync();
                _ui.AssertNoneFailed();
            }
        }

        [Fact]
        public async Task Battery_version_comes_from_the_drones_battery()
        {
            using (var drone = new Drone(0) { BatteryVersion = 252 << 8 | 'B', Satellites = 3 })
            {
                var model = await ConnectionTests.ConnectModel(drone, _ui);
                await model.GetBatteryVersion();
                ConnectionTests.WaitFor(() => model.Copter.PowerBattery.BatteryVersion == (252 << 8 | 'B'), "battery version");
                await model.Copter.DisconnectAsync();
                _ui.AssertNoneFailed();
            }
        }
    }
}
