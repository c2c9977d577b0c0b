using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using StandInCamera = CameraDevice.Camera;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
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

        [Fact]
        public async Task InfraredPaletteAndAlarmTemperatureOverLteHttp()
        {
            var client = Activator.CreateInstance(Desktop.GetType("PrireRa.IndustryToolDesktop.Managers.PrireRaLTEHttpClient"), true);
            Task<Response> Request(string url, string method, string post) =>
                (Task<Response>)client.GetType().GetMethod("RequestAsync").Invoke(client, new object[] { url, method, Encoding.UTF8, "isuPlayer01", post, null, true, 5000 });
            // a cold HttpListener's first answer can outlast the client's 2 s read timeout: wait until the stand-in answers
            using (var warmUp = new HttpClient()) Assert.NotEmpty(await warmUp.GetStringAsync($"http://{_camera.HttpAddress}/control?action=getVideoState"));
            client.GetType().GetMethod("Init").Invoke(client, null);
            try
            {
                // as InfraredCameraControlViewModel2.SetColorBar / GetColorBarAsync / SetAlarmAsync send them
                var set = await Request($"http://{_camera.HttpAddress}/control?action=getParameters", "POST", "COMMON=SETPALETTE&COMMONVALUE=5");
                Assert.Equal(HttpStatusCode.OK, set.StatusCode);
                var get = await Request($"http://{_camera.HttpAddress}/control?action=getParameters", "GET", null);
                Assert.Contains("COMMONVALUE=5", get.ResponseText);
                var alarm = await Request($"http://{_camera.HttpAddress}/config?action=autoalarmSetting", "POST", "COMMON=1&TempThreshold=65");
                Assert.Equal(HttpStatusCode.OK, alarm.StatusCode);
                Assert.Equal((true, 65), (_camera.AlarmEnabled, _camera.AlarmThreshold));
            }
            finally
            {
                client.GetType().GetMethod("Dispose").Invoke(client, null);
            }
        }
    }
}
