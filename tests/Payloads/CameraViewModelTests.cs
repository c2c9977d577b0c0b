using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Models.CameraContents;
using PrireRa.IndustryToolDesktop.ViewModel;
using StandInCamera = CameraDevice.Camera;
using DorreVia.Tests.FlightControl;
using Xunit;

namespace DorreVia.Tests.Payloads
{
    public class CameraViewModelTests
    {
        // the camera's HTTP port is 80 on the drone's LAN; here the stand-in's
        private sealed class LanZoomCamera : PrireRaZoomCameraControlViewModel
        {
            public LanZoomCamera(SynchronizationContext ui, EHCopter.LoadDevice device, int httpPort) : base(ui, device) { CameraHttpPort = httpPort; }
        }

        internal static void WaitFor(Func<bool> done)
        {
            var until = DateTime.UtcNow.AddSeconds(30);
            while (!done() && DateTime.UtcNow < until) Thread.Sleep(20);
        }

        [Fact]
        public void ZoomAndRecordCommandsReachTheCamera()
        {
            using (var camera = new StandInCamera(0, 0, Ports.FreeTcp(), Ports.TempFolder()).Start())
            {
                var ui = new FlightControlViewModelTests.UiContext();
                var vm = new PrireRaZoomCameraControlViewModel(ui, new EHCopter.LoadDevice { SNCode = "e2f12e37" });
                vm.UdpSender.Connect("127.0.0.1", camera.PrireRaPort, 0);
                try
                {
                    vm.ZoomInCommand.Execute(null);
                    WaitFor(() => camera.Zoom == 2);
                    Assert.Equal(2, camera.Zoom);
                    vm.StartRecordVideoToSDCommand.Execute(null);
                    WaitFor(() => camera.Recording);
                    Assert.True(camera.Recording);
                    ui.AssertNoneFailed();
                }
                finally
                {
                    vm.UdpSender.Disconnect();
                    Directory.Delete(camera.SdFolder, true);
                }
            }
        }

        [Fact]
        public void SylanexZoomsInOverVisca()
        {
            using (var camera = new StandInCamera(0, 0, Ports.FreeTcp(), Ports.TempFolder()).Start())
            {
                var ui = new FlightControlViewModelTests.UiContext();
                var vm = new SYLANEXZoomCameraControlViewModel(ui, new EHCopter.LoadDevice { SNCode = "0b0c5c26" });
                vm.UdpSender.Connect("127.0.0.1", camera.ViscaPort, 0);
                try
                {
                    vm.StartZoomInCommand.Execute(null);
                    WaitFor(() => camera.Zoom == 2);
                    Assert.Equal(2, camera.Zoom);
                    ui.AssertNoneFailed();
                }
                finally
                {
                    vm.UdpSender.Disconnect();
                    Directory.Delete(camera.SdFolder, true);
                }
            }
        }

        // the service list the camera view models ask whether the copter goes through a forwarding server
        internal static void RegisterAsViewModelLocator()
        {
            DorreVia.Tests.Settings.ReportUploadTests.SetSetting("_DefaultCultureName", "en-us"); // as the program's App.config
            if (!SimpleIoc.Default.IsRegistered<FeatureConfigBase>())
                SimpleIoc.Default.Register<FeatureConfigBase>(() => new NormalVersionFeatureConfig());
            if (!SimpleIoc.Default.IsRegistered<ServiceConfigDataSourceViewModel>())
                SimpleIoc.Default.Register<ServiceConfigDataSourceViewModel>();
        }

        [Fact]
        public async Task AlbumListsTheSdCardAndDownloadsAPhoto()
        {
            // the service list the camera asks whether the copter goes through a forwarding server (the local node is
            // 127.0.0.1:14550; this copter is linked directly at 127.0.0.1:5250)
            RegisterAsViewModelLocator();
            // the copter is on the drone's LAN: the local service chosen, not a cloud node (whose extranet server a login test may have left chosen)
            var services = SimpleIoc.Default.GetInstance<ServiceConfigDataSourceViewModel>();
            services.SelectedConfig = services.LocalConfig;
            // the camera answers on its LAN address at UDP 5252, as TryInit connects it
            using (var camera = new StandInCamera(5252, 0, Ports.FreeTcp(), Ports.TempFolder()).Start())
            {
                var sn = "album" + Guid.NewGuid().ToString("N").Substring(0, 6);
                var ui = new FlightControlViewModelTests.UiContext();
                var vm = new LanZoomCamera(ui, new EHCopter.LoadDevice { SNCode = sn }, int.Parse(camera.HttpAddress.Split(':')[1]));
                var copter = new EHCopter(new TcpConnection("127.0.0.1", 1), false, false);
                var model = new CopterModel(ui) { Copter = copter, ConnectParam = "127.0.0.1:5250" };
                var downloads = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "downloads", sn);
                try
                {
                    Assert.True(await vm.TryInit(model, CancellationToken.None));
                    vm.TakePhotoToSDCommand.Execute(null);
                    WaitFor(() => Directory.GetFiles(camera.SdFolder).Length == 1);
                    File.WriteAllText(Path.Combine(camera.SdFolder, "log.txt"), "not a photo or video");  // not listed

                    vm.RefreshFileListCommand.Execute(null);
                    WaitFor(() => vm.IsAllowedRequestFileCollection);   // set again once the list is read
                    var item = vm.FileCollection.Single();
                    Assert.StartsWith("IMG_", item.Name);
                    Assert.False(item.IsExisted);

                    item.IsSelected = true;
                    vm.DownloadSelectedFilesCommand.Execute(null);
                    WaitFor(() => item.IsExisted);
                    Assert.Equal(File.ReadAllBytes(Path.Combine(camera.SdFolder, item.Name)), File.ReadAllBytes(Path.Combine(downloads, item.Name)));

                    // listed again, the photo counts as downloaded (same time and size as on the card)
                    vm.RefreshFileListCommand.Execute(null);
                    WaitFor(() => vm.IsAllowedRequestFileCollection && vm.FileCollection.Count == 1 && vm.FileCollection[0] != item); // the list read only once the refresh (which empties it first) is over
                    Assert.True(vm.FileCollection.Single().IsExisted);
                    ui.AssertNoneFailed();
                }
                finally
                {
                    vm.UdpSender.Disconnect();
                    Directory.Delete(camera.SdFolder, true);
                    if (Directory.Exists(downloads)) Directory.Delete(downloads, true);
                }
            }
        }

        // a JPEG whose EXIF (APP1, little-endian TIFF) holds only a GPS IFD with latitude and longitude (deg, min, sec)
        private static byte[] JpegWithGps(byte[] jpeg, uint[] lat, uint[] lng)
        {
            var tiff = new List<byte>();
            void U16(int v) => tiff.AddRange(BitConverter.GetBytes((ushort)v));
            void U32(uint v) => tiff.AddRange(BitConverter.GetBytes(v));
            tiff.AddRange(new byte[] { 0x49, 0x49 }); U16(42); U32(8);
            U16(1); U16(0x8825); U16(4); U32(1); U32(26); U32(0);            // IFD0: GPS IFD at 26
            U16(2); U16(2); U16(5); U32(3); U32(56); U16(4); U16(5); U32(3); U32(80); U32(0);
            foreach (var v in lat.Concat(lng)) { U32(v); U32(1); }
            var app1 = new List<byte> { 0xFF, 0xE1, (byte)((tiff.Count + 8) >> 8), (byte)(tiff.Count + 8) };
            app1.AddRange(Encoding.ASCII.GetBytes("Exif\0\0"));
            app1.AddRange(tiff);
            return jpeg.Take(2).Concat(app1).Concat(jpeg.Skip(2)).ToArray();
        }

        [Fact]
        public async Task AlbumPhotoTakesItsPositionFromItsExif()
        {
            var folder = Ports.TempFolder();
            Directory.CreateDirectory(folder);
            try
            {
                var file = Path.Combine(folder, "IMG_0001.jpg");
                using (var bitmap = new System.Drawing.Bitmap(64, 48))
                    bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Jpeg);
                File.WriteAllBytes(file, JpegWithGps(File.ReadAllBytes(file), new uint[] { 31, 13, 49 }, new uint[] { 121, 28, 25 }));

                var photo = new Photo { FileInfo = new FileInfo(file) };
                await photo.LoadPreviewDate();
                Assert.True(photo.IsLoadedPreviewData);
                Assert.Equal(31 + 13 / 60d + 49 / 3600d, photo.Lat, 6);
                Assert.Equal(121 + 28 / 60d + 25 / 3600d, photo.Lng, 6);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
