using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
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

        private readonly HttpListener _cdn = new HttpListener();
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly List<string> _requests = new List<string>();

        public FirmwareTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _cdn.Prefixes.Add($"http://127.0.0.1:{port}/");
            _cdn.Start();
            HttpAddressConfig.CopterCdnServerDomain = $"http://127.0.0.1:{port}";
            Task.Run(async () =>
            {
                while (_cdn.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await _cdn.GetContextAsync(); } catch (Exception) { return; }
                    var path = context.Request.Url.AbsolutePath;
                    lock (_requests) _requests.Add(path);
                    if (_files.TryGetValue(path, out byte[] body)) context.Response.OutputStream.Write(body, 0, body.Length);
                    else context.Response.StatusCode = 404;
                    context.Response.Close();
                }
            });
            _files["/Firmware/uav_1_upgrade.json"] = Encoding.UTF8.GetBytes("{\"version\":13000,\"firmware\":\"/Firmware/uav_1.px4\",\"param\":\"/Firmware/uav_1_param.csv\"}");
            _files["/Firmware/uav_1.px4"] = Px4(Encoding.ASCII.GetBytes("firmware image of board 9"));
            _files["/Firmware/uav_1_param.csv"] = Encoding.ASCII.GetBytes("WPNAV_SPEED,800\nRTL_ALT,3000.5\n");
        }

        public void Dispose() => _cdn.Close();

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
            Assert.Equal(new[] { "/Firmware/uav_1_upgrade.json", "/Firmware/uav_1.px4" }, _requests);

            Assert.Equal(FirmwareUpdateResult.AlreadyUpToDate, await updater.DownloadFirmwareAsync(new VersionedCopter(13000), CancellationToken.None));
            Assert.Equal(2, _requests.Count);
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
                Assert.Contains("/Firmware/uav_1_param.csv", _requests);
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
