using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MavlinkDrone;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.UserToolkit.Lib;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;
using static DorreVia.Tests.FlightControl.FlightControlViewModelTests;

namespace DorreVia.Tests.Firmware
{
    /// <summary>
    /// A payload board's firmware sent over the air from the OTA panel (UpdateFirmwareCommand, as CopterConfigViewModel
    /// opens it for a load device) to the stand-in drone.
    /// </summary>
    public class OTAPanelTests
    {
        [Fact]
        public async Task Update_command_sends_the_selected_files_board_by_board_to_the_drone()
        {
            using (var drone = new Drone(0) { Satellites = 0 })   // no GPS fix: with one, the copter model would move its map marker, WPF
            {
                var copter = await ConnectCopter(new UdpConnection("127.0.0.1", drone.Port, 0));
                WaitFor(() => copter.IsAbsolutelyConnected, "link");
                var ui = UiContext.Shared;
                var vm = new OTAPanelViewModel
                {
                    CopterModel = new CopterModel(ui) { Copter = copter },
                    SelectedLoadDevice = new EHCopter.LoadDevice { SNCode = "E002" },
                };
                // what ProcessFile takes from its file dialog (WinForms): two boards' files packed as one
                var file = Path.GetTempFileName();
                var data = Enumerable.Range(0, 600).Select(i => (byte)i).ToArray();
                File.WriteAllBytes(file, data);
                void Field(string name, object value) => typeof(OTAPanelViewModel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, value);
                Field("_filename", file);
                Field("_boardNum", (ushort)2);
                Field("_snCode", "E002");
                Field("_fileSizes", new[] { 250, 350, 0, 0 });
                Field("_isCombinedFile", true);

                vm.UpdateFirmwareCommand.Execute(null);
                WaitFor(() => vm.SelectedTabIndex == 4, "update done", 60);
                Assert.Equal(FirmwareUpdateResult.Succeeded, vm.Result);
                Assert.True(vm.IsUpdatedSuccessfully);
                var ext = Path.GetExtension(file);
                Assert.Equal(data.Take(250), drone.Files["/OTAUpdateFile/E002/1" + ext]);
                Assert.Equal(data.Skip(250), drone.Files["/OTAUpdateFile/E002/2" + ext]);
                Assert.False(File.Exists(file)); // the packed temporary file is deleted
                await copter.DisconnectAsync();
                ui.AssertNoneFailed();
            }
        }
    }
}
