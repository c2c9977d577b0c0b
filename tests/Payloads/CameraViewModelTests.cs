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
using Xunit;
using static DorreVia.Tests.FlightControl.ConnectionTests;
using static DorreVia.Tests.FlightControl.FlightControlViewModelTests;

namespace DorreVia.Tests.Payloads
{
    public class CameraViewModelTests
    {
        // the camera's HTTP port is 80 on the drone's LAN; here the stand-in's
        private sealed class LanZoomCamera : PrireRaZoomCameraControlViewModel
        {
            public LanZoomCamera(SynchronizationContext ui, EHCopter.LoadDevice device, int httpPort) : base(ui, device) { CameraHttpPort = httpPort; }
        }

        // its requests answered (their sends ended) before the sender closes
        private static void CloseSender(LoadControlViewModelBase vm)
        {
            var pending = (System.Collections.ICollection)typeof(UdpSenderBase).GetField("_mapContext", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(vm.UdpSender);
            WaitFor(() => pending.Count == 0, "requests answered");
            vm.UdpSender.Disconnect();
        }

        // a camera view model linked to one of the stand-in camera's UDP ports
        private static void OnCamera<T>(Func<UiContext, T> create, Func<StandInCamera, int> port, Action<T, StandInCamera> use) where T : LoadControlViewModelBase
        {
            using (var camera = new StandInCamera(0, 0, Ports.FreeTcp(), Ports.TempFolder()).Start())
            {
                var ui = UiContext.Shared;
                var vm = create(ui);
                vm.UdpSender.Connect("127.0.0.1", port(camera), 0);
                try
                {
                    use(vm, camera);
                    ui.AssertNoneFailed();
                }
                finally
                {
                    CloseSender(vm);
                    Directory.Delete(camera.SdFolder, true);
                }
            }
        }

        [Fact]
        public void ZoomAndRecordCommandsReachTheCamera() =>
            OnCamera(ui => new PrireRaZoomCameraControlViewModel(ui, new EHCopter.LoadDevice { SNCode = "e2f12e37" }), c => c.PrireRaPort, (vm, camera) =>
            {
                vm.ZoomInCommand.Execute(null);
                WaitFor(() => camera.Zoom == 2, "zoomed in");
                vm.StartRecordVideoToSDCommand.Execute(null);
                WaitFor(() => camera.Recording, "recording");
            });

        [Fact]
        public void GetKbpsReadsTheCamerasVideoRate() =>
            OnCamera(ui => new PrireRaZoomCameraControlViewModel(ui, new EHCopter.LoadDevice { SNCode = "e2f12e37" }), c => c.PrireRaPort, (vm, camera) =>
            {
                camera.VideoKbps = 6500;
                vm.GetVideoKbpsCommand.Execute(null);
                WaitFor(() => vm.VideoKbps == 6500, "video rate read", 30, () => vm.VideoKbps?.ToString());
            });

        [Fact]
        public void SylanexZoomsInOverVisca() =>
            OnCamera(ui => new SYLANEXZoomCameraControlViewModel(ui, new EHCopter.LoadDevice { SNCode = "0b0c5c26" }), c => c.ViscaPort, (vm, camera) =>
            {
                vm.StartZoomInCommand.Execute(null);
                WaitFor(() => camera.Zoom == 2, "zoomed in");
            });

        // as the program's App.config and ViewModelLocator: the service list (the camera view models ask it whether the
        // copter goes through a forwarding server) names its nodes in the culture
        internal static void RegisterAsViewModelLocator()
        {
            Settings.ReportUploadTests.SetSetting("_DefaultCultureName", "en-us");
            if (!SimpleIoc.Default.IsRegistered<FeatureConfigBase>())
                SimpleIoc.Default.Register<FeatureConfigBase>(() => new NormalVersionFeatureConfig());
            if (!SimpleIoc.Default.IsRegistered<ServiceConfigDataSourceViewModel>())
                SimpleIoc.Default.Register<ServiceConfigDataSourceViewModel>();
        }

        [Fact]
        public async Task AlbumListsTheSdCardPageByPageAndDownloadsAPhoto()
        {
            // a copter linked directly on the drone's LAN: the local service chosen (a login test may have left a cloud node)
            RegisterAsViewModelLocator();
            var services = SimpleIoc.Default.GetInstance<ServiceConfigDataSourceViewModel>();
            services.SelectedConfig = services.LocalConfig;
            // the camera answers on its LAN address at UDP 5252, as TryInit connects it
            using (var camera = new StandInCamera(5252, 0, Ports.FreeTcp(), Ports.TempFolder()).Start())
            {
                var sn = "album" + Guid.NewGuid().ToString("N").Substring(0, 6);
                var ui = UiContext.Shared;
                var vm = new LanZoomCamera(ui, new EHCopter.LoadDevice { SNCode = sn }, int.Parse(camera.HttpAddress.Split(':')[1]));
                var copter = new EHCopter(new TcpConnection("127.0.0.1", 1), false, false);
                var model = new CopterModel(ui) { Copter = copter, ConnectParam = "127.0.0.1:5250" };
                var downloads = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "downloads", sn);
                try
                {
                    Assert.True(await vm.TryInit(model, CancellationToken.None));
                    vm.TakePhotoToSDCommand.Execute(null);
                    WaitFor(() => Directory.GetFiles(camera.SdFolder).Length == 1, "photo on the card");
                    File.WriteAllText(Path.Combine(camera.SdFolder, "log.txt"), "not a photo or video");  // not listed
                    for (int i = 0; i < 11; i++) File.WriteAllBytes(Path.Combine(camera.SdFolder, $"VID_{i:D2}.avi"), new byte[3000 + i]);

                    vm.RefreshFileListCommand.Execute(null);
                    WaitFor(() => vm.IsAllowedRequestFileCollection, "list read");
                    // ten to a page, by name: the photo first, the last video and the log on the second page
                    Assert.Equal(12, vm.FileCollection.Count);
                    var last = vm.FileCollection.Last();
                    Assert.Equal(("VID_10.avi", 3010L, 1), (last.Name, last.Size, last.PageIndex));
                    var item = vm.FileCollection[0];
                    Assert.StartsWith("IMG_", item.Name);
                    Assert.False(item.IsExisted);

                    item.IsSelected = true;
                    vm.DownloadSelectedFilesCommand.Execute(null);
                    WaitFor(() => item.IsExisted, "downloaded");
                    Assert.Equal(File.ReadAllBytes(Path.Combine(camera.SdFolder, item.Name)), File.ReadAllBytes(Path.Combine(downloads, item.Name)));

                    // listed again, the photo counts as downloaded (same time and size as on the card)
                    vm.RefreshFileListCommand.Execute(null);
                    WaitFor(() => vm.IsAllowedRequestFileCollection && vm.FileCollection.Count == 12 && vm.FileCollection[0] != item, "listed again");
                    Assert.True(vm.FileCollection[0].IsExisted);
                    ui.AssertNoneFailed();
                }
                finally
                {
                    CloseSender(vm);
                    Directory.Delete(camera.SdFolder, true);
                    if (Directory.Exists(downloads)) Directory.Delete(downloads, true);
                }
            }
        }

        // a JPEG whose EXIF (APP1, little-endian TIFF) holds only a GPS IFD with latitude and longitude (deg, min, sec)
        // and their hemispheres (N/S, E/W)
        private static byte[] JpegWithGps(byte[] jpeg, uint[] lat, char latRef, uint[] lng, char lngRef)
        {
            var tiff = new List<byte>();
            void U16(int v) => tiff.AddRange(BitConverter.GetBytes((ushort)v));
            void U32(uint v) => tiff.AddRange(BitConverter.GetBytes(v));
            tiff.AddRange(new byte[] { 0x49, 0x49 }); U16(42); U32(8);
            U16(1); U16(0x8825); U16(4); U32(1); U32(26); U32(0);            // IFD0: GPS IFD at 26
            U16(4); U16(1); U16(2); U32(2); U32(latRef); U16(2); U16(5); U32(3); U32(80);
            U16(3); U16(2); U32(2); U32(lngRef); U16(4); U16(5); U32(3); U32(104); U32(0);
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
                var jpeg = File.ReadAllBytes(file);
                File.WriteAllBytes(file, JpegWithGps(jpeg, new uint[] { 31, 13, 49 }, 'N', new uint[] { 121, 28, 25 }, 'E'));

                var photo = new Photo { FileInfo = new FileInfo(file) };
                await photo.LoadPreviewDate();
                Assert.True(photo.IsLoadedPreviewData);
                Assert.Equal(31 + 13 / 60d + 49 / 3600d, photo.Lat, 6);
                Assert.Equal(121 + 28 / 60d + 25 / 3600d, photo.Lng, 6);

                // southern and western hemispheres: negative
                File.WriteAllBytes(file, JpegWithGps(jpeg, new uint[] { 12, 2, 46 }, 'S', new uint[] { 77, 2, 35 }, 'W'));
                var south = new Photo { FileInfo = new FileInfo(file) };
                await south.LoadPreviewDate();
                Assert.Equal(-(12 + 2 / 60d + 46 / 3600d), south.Lat, 6);
                Assert.Equal(-(77 + 2 / 60d + 35 / 3600d), south.Lng, 6);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
