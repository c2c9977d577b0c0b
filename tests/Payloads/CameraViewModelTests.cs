using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using StandInCamera = CameraDevice.Camera;
using Xunit;

namespace DorreVia.Tests.Payloads
{
    public class CameraViewModelTests
    {
        // Mono has no WPF: the video player control the camera base makes on the UI thread fails to load; the
        // test's UI context keeps that failure and runs the rest.
        private sealed class UiContext : SynchronizationContext
        {
            public readonly ConcurrentQueue<Exception> Failed = new ConcurrentQueue<Exception>();
            public override void Send(SendOrPostCallback d, object state)
            {
                try { d(state); } catch (Exception e) { Failed.Enqueue(e); }
            }
            public override void Post(SendOrPostCallback d, object state) => ThreadPool.QueueUserWorkItem(_ => Send(d, state));
        }

        // the camera's HTTP port is 80 on the drone's LAN; here the stand-in's
        private sealed class LanZoomCamera : PrireRaZoomCameraControlViewModel
        {
            public LanZoomCamera(SynchronizationContext ui, EHCopter.LoadDevice device, int httpPort) : base(ui, device) { CameraHttpPort = httpPort; }
        }

        private static void WaitFor(Func<bool> done)
        {
            var until = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < until) Thread.Sleep(20);
        }

        [Fact]
        public void ZoomAndRecordCommandsReachTheCamera()
        {
            using (var camera = new StandInCamera(0, 0, Ports.FreeTcp(), Ports.TempFolder()).Start())
            {
                var vm = new PrireRaZoomCameraControlViewModel(new UiContext(), new EHCopter.LoadDevice { SNCode = "e2f12e37" });
                vm.UdpSender.Connect("127.0.0.1", camera.PrireRaPort, 0);
                try
                {
                    vm.ZoomInCommand.Execute(null);
                    WaitFor(() => camera.Zoom == 2);
                    Assert.Equal(2, camera.Zoom);
                    vm.StartRecordVideoToSDCommand.Execute(null);
                    WaitFor(() => camera.Recording);
                    Assert.True(camera.Recording);
                }
                finally
                {
                    vm.UdpSender.Disconnect();
                    Directory.Delete(camera.SdFolder, true);
                }
            }
        }

        [Fact]
        public async Task AlbumListsTheSdCardAndDownloadsAPhoto()
        {
            if (!SimpleIoc.Default.IsRegistered<ServiceConfigDataSourceViewModel>())
                SimpleIoc.Default.Register<ServiceConfigDataSourceViewModel>();
            // the camera answers on its LAN address at UDP 5252, as TryInit connects it
            using (var camera = new StandInCamera(5252, 0, Ports.FreeTcp(), Ports.TempFolder()).Start())
            {
                var sn = "album" + Guid.NewGuid().ToString("N").Substring(0, 6);
                var ui = new UiContext();
                var vm = new LanZoomCamera(ui, new EHCopter.LoadDevice { SNCode = sn }, int.Parse(camera.HttpAddress.Split(':')[1]));
                var copter = new EHCopter(new TcpConnection("127.0.0.1", 1), false, false);
                var model = new CopterModel(ui) { Copter = copter, ConnectParam = "127.0.0.1:14550" };
                var downloads = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "downloads", sn);
                try
                {
                    Assert.True(await vm.TryInit(model, CancellationToken.None));
                    vm.TakePhotoToSDCommand.Execute(null);
                    WaitFor(() => Directory.GetFiles(camera.SdFolder).Length == 1);

                    vm.RefreshFileListCommand.Execute(null);
                    WaitFor(() => vm.FileCollection.Count == 1 && vm.IsAllowedRequestFileCollection);
                    var item = vm.FileCollection.Single();
                    Assert.Equal(Path.GetFileName(Directory.GetFiles(camera.SdFolder).Single()), item.Name);
                    Assert.False(item.IsExisted);

                    item.IsSelected = true;
                    vm.DownloadSelectedFilesCommand.Execute(null);
                    WaitFor(() => item.IsExisted);
                    Assert.Equal(File.ReadAllBytes(Directory.GetFiles(camera.SdFolder).Single()), File.ReadAllBytes(Path.Combine(downloads, item.Name)));
                }
                finally
                {
                    vm.UdpSender.Disconnect();
                    Directory.Delete(camera.SdFolder, true);
                    if (Directory.Exists(downloads)) Directory.Delete(downloads, true);
                }
            }
        }
    }
}
