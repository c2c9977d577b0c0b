using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DorreVia.Tests.FlightControl;
using GalaSoft.MvvmLight.Ioc;
using PrireRa.Communication;
using PrireRa.Copters;
using StandInCamera = CameraDevice.Camera;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.Payloads
{
    public class CameraHttpTests : IDisposable
    {
        private static readonly Assembly Desktop = typeof(PrireRaCameraFileItem).Assembly;
        private readonly StandInCamera _camera = new StandInCamera(0, 0, Ports.FreeTcp(), Ports.TempFolder()).Start();

        public void Dispose()
        {
            _camera.Dispose();
            Directory.Delete(_camera.SdFolder, true);
        }

        // PrireRaSelfCameraHelper is internal to the desktop program
        private static Task<T> Helper<T>(string method, params object[] args) =>
            (Task<T>)Desktop.GetType("PrireRa.IndustryToolDesktop.Helpers.PrireRaSelfCameraHelper").GetMethod(method).Invoke(null, args);

        [Fact]
        public async Task SdCardFilesAreListedPageByPageAndDownloaded()
        {
            for (int i = 0; i < 12; i++) File.WriteAllBytes(Path.Combine(_camera.SdFolder, $"VID_{i:D2}.MP4"), Enumerable.Repeat((byte)i, 3000 + i).ToArray());
            var download = Path.GetTempFileName();
            using (var client = new HttpClient())
            {
                try
                {
                    int pages = await Helper<int>("GetAllPages", client, _camera.HttpAddress);
                    Assert.Equal(2, pages);
                    var items = new List<PrireRaCameraFileItem>();
                    for (int i = 0; i < pages; i++)
                        items.AddRange(await Helper<IEnumerable<PrireRaCameraFileItem>>("GetPageMediaInfoAsync", client, _camera.HttpAddress, i));
                    Assert.Equal(12, items.Count);
                    var item = items.Last();
                    Assert.Equal(("VID_11.MP4", 3011L, 1), (item.Name, item.Size, item.PageIndex));

                    await (Task)Desktop.GetType("PrireRa.IndustryToolDesktop.Helpers.PrireRaSelfCameraHelper").GetMethod("DownloadFileAsync")
                        .Invoke(null, new object[] { client, _camera.HttpAddress, item, download, CancellationToken.None });
                    Assert.Equal(File.ReadAllBytes(Path.Combine(_camera.SdFolder, item.Name)), File.ReadAllBytes(download));
                }
                finally
                {
                    File.Delete(download);
                }
            }
        }

        [Fact]
        public async Task PhotoThumbnailIsCutFromTheRangeOfThePhoto()
        {
            var jpeg = new byte[9000];
            jpeg[1242] = 0xFF; jpeg[1243] = 0xD8; jpeg[4000] = 0xFF; jpeg[4001] = 0xD9;
            File.WriteAllBytes(Path.Combine(_camera.SdFolder, "IMG_0001.JPG"), jpeg);
            var item = new PrireRaCameraFileItem { Name = "IMG_0001.JPG", PageIndex = 0 };
            var thumbnail = await Helper<byte[]>("GetRemotingJpgThumbnail", _camera.HttpAddress, item);
            Assert.Equal(4001 - 1242 + 1, thumbnail.Length);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, thumbnail.Take(2));
        }

        // the chosen service's forwarding server: it takes the owner of the link ("ConnOwner:<copter id>"), then passes
        // the link's HTTP on to the camera
        private async Task<string> ForwardAsync(TcpListener listener, string owner)
        {
            using (var app = await listener.AcceptTcpClientAsync())
            using (var camera = new TcpClient())
            {
                var head = new byte[owner.Length];
                for (int n = 0; n < head.Length;) n += await app.GetStream().ReadAsync(head, n, head.Length - n);
                await camera.ConnectAsync(IPAddress.Loopback, int.Parse(_camera.HttpAddress.Split(':')[1]));
                _ = camera.GetStream().CopyToAsync(app.GetStream());
                await app.GetStream().CopyToAsync(camera.GetStream());
                return Encoding.ASCII.GetString(head);
            }
        }

        [Fact]
        public async Task InfraredCameraThroughTheForwardingServerTakesItsPaletteAndRecords()
        {
            var forwarder = new TcpListener(IPAddress.Loopback, 0);
            forwarder.Start();
            var forwarding = ForwardAsync(forwarder, "ConnOwner:copter-001");
            // the copter is linked through the chosen service's extranet server
            CameraViewModelTests.RegisterAsViewModelLocator();
            var services = SimpleIoc.Default.GetInstance<ServiceConfigDataSourceViewModel>();
            services.SelectedConfig = new ServiceNode { ExtranetServer = "127.0.0.1:5250", DataForwardingServerURL = "127.0.0.1:" + ((IPEndPoint)forwarder.LocalEndpoint).Port };
            var ui = new FlightControlViewModelTests.UiContext();
            var vm = new InfraredCameraControlViewModel2(ui, new EHCopter.LoadDevice { SNCode = "infrared" });
            var model = new CopterModel(ui) { Copter = new EHCopter(new TcpConnection("127.0.0.1", 1), false, false), ConnectParam = "127.0.0.1:5250", RequestCopterID = "copter-001" };
            try
            {
                Assert.True(await vm.TryInit(model, CancellationToken.None));
                // its loop reads the palette and the recording state; a palette chosen and recording started go to the camera
                CameraViewModelTests.WaitFor(() => vm.ColorBoardID == 0);
                vm.ColorBoardID = 5;
                CameraViewModelTests.WaitFor(() => _camera.Palette == 5);
                vm.StartRecordVideoToSDCommand.Execute(null);
                CameraViewModelTests.WaitFor(() => vm.IsRecordingVideo);
                Assert.True(_camera.Recording);
                ui.AssertNoneFailed();
            }
            finally
            {
                services.SelectedConfig = services.LocalConfig;
                vm.Dispose();
                forwarder.Stop();
            }
            Assert.Equal("ConnOwner:copter-001", await forwarding);
        }
    }
}
