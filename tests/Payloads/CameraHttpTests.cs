using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using PrireRa.Communication;
using PrireRa.Copters;
using StandInCamera = CameraDevice.Camera;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;
using static DorreVia.Tests.FlightControl.FlightControlViewModelTests;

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

        // the chosen service's forwarding server: takes the link's owner ("ConnOwner:<copter id>"), then passes its HTTP on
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
            var ui = UiContext.Shared;
            var vm = new InfraredCameraControlViewModel2(ui, new EHCopter.LoadDevice { SNCode = "infrared" });
            var model = new CopterModel(ui) { Copter = new EHCopter(new TcpConnection("127.0.0.1", 1), false, false), ConnectParam = "127.0.0.1:5250", RequestCopterID = "copter-001" };
            try
            {
                Assert.True(await vm.TryInit(model, CancellationToken.None));
                // its loop reads the palette and the recording state; a chosen palette and recording go to the camera
                WaitFor(() => vm.ColorBoardID == 0, "palette read");
                Thread.Sleep(1000);   // the read palette is sent back to the camera first (the setter sends every change)
                vm.ColorBoardID = 5;
                WaitFor(() => _camera.Palette == 5, "palette set");
                vm.StartRecordVideoToSDCommand.Execute(null);
                WaitFor(() => vm.IsRecordingVideo, "recording");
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
