using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.UserToolkit.Lib;
using Xunit;

namespace DorreVia.Tests.Parameters
{
    public class FirmwareTests : IDisposable
    {
        private class VersionedCopter : PrireRa.Copters.FakeCopter
        {
            public VersionedCopter(uint version) : base(10, 100) { FirmwareVersion = version; }
        }

        private readonly CloudServer.Server _cdn = Settings.CloudLoginTests.StartServer();
        private readonly string _cdnRoot = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public FirmwareTests()
        {
            Directory.CreateDirectory(Path.Combine(_cdnRoot, "Firmware"));
            File.WriteAllText(Path.Combine(_cdnRoot, "Firmware/uav_1_upgrade.json"), "{\"version\":13000,\"firmware\":\"/Firmware/uav_1.px4\",\"param\":\"/Firmware/uav_1_param.csv\"}");
            File.WriteAllBytes(Path.Combine(_cdnRoot, "Firmware/uav_1.px4"), Px4(Encoding.ASCII.GetBytes("firmware image of board 9")));
            File.WriteAllText(Path.Combine(_cdnRoot, "Firmware/uav_1_param.csv"), "WPNAV_SPEED,800\nRTL_ALT,3000.5\n");
            _cdn.CdnRoot = _cdnRoot;   // the firmware CDN: the cloud stand-in serving the folder
            HttpAddressConfig.CopterCdnServerDomain = _cdn.Root;
        }

        public void Dispose()
        {
            _cdn.Dispose();
            Directory.Delete(_cdnRoot, true);
        }

        private static byte[] Px4(byte[] image)
        {
            using (var ms = new MemoryStream())
            {
                ms.WriteByte(0x78); ms.WriteByte(0x9C);
                using (var deflate = new DeflateStream(ms, CompressionMode.Compress, true)) deflate.Write(image, 0, image.Length);
                return Encoding.ASCII.GetBytes($"{{\"board_id\":9,\"image_size\":{image.Length},\"image\":\"{Convert.ToBase64String(ms.ToArray())}\"}}");
            }
        }

        [Fact]
        public async Task Online_check_downloads_a_newer_firmware_and_not_an_equal_one()
        {
            var updater = new CopterUpdater();
            Assert.Equal(FirmwareUpdateResult.DownloadedFirmware, await updater.DownloadFirmwareAsync(new VersionedCopter(12553), CancellationToken.None));
            Assert.Equal(13000, updater.UpdateInfo.version);

            File.Delete(Path.Combine(_cdnRoot, "Firmware/uav_1.px4")); // an equal version downloads no firmware
            Assert.Equal(FirmwareUpdateResult.AlreadyUpToDate, await updater.DownloadFirmwareAsync(new VersionedCopter(13000), CancellationToken.None));
        }

        [Fact]
        public async Task A_parameter_file_missing_on_the_server_fails_its_download_each_time()
        {
            File.Delete(Path.Combine(_cdnRoot, "Firmware/uav_1_param.csv"));
            var updater = new CopterUpdater();
            await Assert.ThrowsAsync<HttpRequestException>(() => updater.DownloadParamSettingsAsync(CancellationToken.None));
            await Assert.ThrowsAsync<HttpRequestException>(() => updater.DownloadParamSettingsAsync(CancellationToken.None));
        }

        [Fact]
        public async Task Update_asks_to_confirm_and_drops_the_link_then_the_downloaded_parameters_are_restored()
        {
            using (var copter = new VersionedCopter(12553))
            {
                await copter.ConnectAsync();
                var updater = new CopterUpdater();
                var confirms = 0;
                updater.NeedConfirmOutside += (s, e) => confirms++;
                await updater.DownloadFirmwareAsync(copter, CancellationToken.None);
                var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                // a drone on a link other than a serial port has no bootloader port to flash: nothing is written
                Assert.Equal(FirmwareUpdateResult.None, await updater.UpdateFirmwareAsync(copter, cts));
                Assert.Equal(1, confirms);
                Assert.False(copter.IsConnected);

                await updater.DownloadParamSettingsAsync(cts.Token);
                await updater.RestoreParamsAsync(null, cts);
                Assert.Equal(100, updater.ParamsRestorationPercent);
                Assert.Equal(800f, await copter.GetParamAsync("WPNAV_SPEED"));
                Assert.Equal(3000.5f, await copter.GetParamAsync("RTL_ALT"));
                Assert.Equal(1900f, await copter.GetParamAsync("RC8_MIN"));
            }
        }

        [Fact]
        public async Task A_firmware_file_that_is_not_a_px4_image_is_refused_before_the_drone_is_touched()
        {
            using (var copter = new VersionedCopter(12553))
            {
                await copter.ConnectAsync();
                var file = Path.GetTempFileName();
                File.WriteAllText(file, "not a firmware");
                try
                {
                    Assert.Equal(FirmwareUpdateResult.FirmwareFileError, await new CopterUpdater().UpdateFirmwareAsync(copter, file, new CancellationTokenSource()));
                    Assert.True(copter.IsConnected);
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }
    }
}
