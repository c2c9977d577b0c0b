using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CloudServer;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using Xunit;

namespace DorreVia.Tests.Settings
{
    /// <summary>
    /// UCloudHttpAPI reports a flight (verify, take-off, track) as JWT HS256 messages to the UCloud stand-in,
    /// whose addresses come from the settings UCloudVerifyUrl / UCloudTrackUrl; a copter model's UCloudReportUploader
    /// reports its copter's flight that way.
    /// </summary>
    public class ReportUploadTests : IDisposable
    {
        private readonly Server _server = CloudLoginTests.StartServer();

        public ReportUploadTests()
        {
            SetSetting("UCloudVerifyUrl", _server.Root + "/ucloud/uVerify");
            SetSetting("UCloudTrackUrl", _server.Root + "/ucloud");
        }

        internal static void SetSetting(string key, string value)
        {
            ConfigHelper.SaveKeyValue(key, value);
            ConfigurationManager.RefreshSection("appSettings");
            if (ConfigHelper.ReadKeyValue(key) != value) // Mono: RefreshSection does nothing, drop its cached configuration
            {
                var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                system?.GetType().GetField("cfg", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(system, null);
            }
            if (ConfigHelper.ReadKeyValue(key) != value) // or another configuration system: put the saved value in its cached settings
            {
                var settings = ConfigurationManager.AppSettings;
                typeof(System.Collections.Specialized.NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(settings, false);
                settings[key] = value;
            }
        }

        public void Dispose()
        {
            _server.Dispose();
            SetSetting("UCloudVerifyUrl", "");
            SetSetting("UCloudTrackUrl", "");
        }

        [Fact]
        public async Task VerifiedFlightReportsTakeOffAndTrack()
        {
            var api = new UCloudHttpAPI();
            Assert.Equal(APIResult.SuccessedToVerify, await api.VerifyAsync("flight-7".PadRight(32)));
            Assert.Equal(APIResult.Successed, await api.SendTakingOffInfoAsync("REG-01"));
            Assert.Equal(APIResult.SuccessedToVerify, await api.SendTackInfoAsync("REG-01", 116.4074, 39.9042, 50.5f, 50, 90, 2, -1, 5));

            Assert.Equal(new[] { 11, 21, 23 }, _server.UCloudReports.Select(m => (int) m["msg_id"]));
            var track = _server.UCloudReports[2];
            Assert.Equal("REG-01".PadRight(13), (string) track["drone_reg_id"]);
            Assert.Equal(1164074000, (int) track["longitude"]);
            Assert.Equal(50500, (int) track["altitude"]);
        }

        [Fact]
        public async Task ReportsWithoutVerificationAreRefused()
        {
            var api = new UCloudHttpAPI();
            Assert.Equal(APIResult.Failed, await api.SendLandInfoAsync("REG-01"));
            Assert.Equal(APIResult.FailedToVerify, await api.SendTackInfoAsync("REG-01", 116.4, 39.9, 50, 50, 0, 0, 0, 0));
            Assert.Empty(_server.UCloudReports);
        }

        [Fact]
        public async Task CopterModelReportsTakeOffThroughItsUploader()
        {
            SystemEnvir.InternetChecker.BeginCheckingInternetEnvir(); // as StartViewModel does: uploads wait for a network
            var model = new CopterModel(UiContext.Shared) { Copter = new PrireRa.Copters.FakeCopter(10, 10) };
            var copter = model.Copter;
            await copter.ConnectAsync();
            var uploader = model.UCloudReportUploader;
            uploader.DroneRegId = "REG-01";
            uploader.FlightId = "flight-7";
            uploader.BeginProcess();
            Assert.True(await CloudLoginTests.WaitAsync(() => uploader.IsConnected), "verified");

            await copter.UnlockAsync();
            await copter.TakeOffAsync(10);
            Assert.True(await CloudLoginTests.WaitAsync(() => _server.UCloudReports.Any(m => (int) m["msg_id"] == 21)), "take-off reported");
            Assert.Equal(11, (int) _server.UCloudReports[0]["msg_id"]);

            uploader.StopProcess();
            await copter.DisconnectAsync();
            model.Dispose();
        }

        // a copter model whose uploader logs in to the relay (its server from the setting) as EHA-11111 with this password
        private static async Task<CopterModel> CopterModelLoggingInAsync(GalreRen.EhNetServer relay, string password)
        {
            relay.Users["EHA-11111"] = "pw";
            SystemEnvir.InternetChecker.BeginCheckingInternetEnvir();
            SetSetting("PrireRaServerIp", "127.0.0.1:" + relay.Port);
            var model = new CopterModel(UiContext.Shared) { Copter = new PrireRa.Copters.FakeCopter(10, 10) };
            SetSetting("PrireRaServerIp", "");
            await model.Copter.ConnectAsync();
            model.PrireRaServerReportUploader.UserID = "EHA-11111";
            model.PrireRaServerReportUploader.Pwd = password;
            model.PrireRaServerReportUploader.BeginProcess();
            return model;
        }

        [Fact]
        public async Task CopterModelSendsPositionFramesToThePrireRaServer()
        {
            using (var relay = new GalreRen.EhNetServer().Start())
            {
                var model = await CopterModelLoggingInAsync(relay, "pw");
                var uploader = model.PrireRaServerReportUploader;
                Assert.True(await CloudLoginTests.WaitAsync(() => uploader.IsConnected), "logged in");
                Assert.Equal("EHA-11111", uploader.NickName);

                // every fourth heartbeat of the copter: one 60-byte frame, 0x24, user id, position
                Assert.True(await CloudLoginTests.WaitAsync(() => !relay.Frames.IsEmpty), "frame sent");
                relay.Frames.TryPeek(out var frame);
                Assert.Equal("EHA-11111", frame.Item1);
                Assert.Equal(60, frame.Item2.Length);
                Assert.Equal(0x24, frame.Item2[0]);
                Assert.Equal("EHA-11111", System.Text.Encoding.ASCII.GetString(frame.Item2, 1, 9));
                Assert.Equal((float) model.Copter.Latitude, BitConverter.ToSingle(frame.Item2, 26), 3);

                uploader.StopProcess();
                await model.Copter.DisconnectAsync();
                model.Dispose();
            }
        }

        [Fact]
        public async Task WrongPasswordKeepsThePrireRaServerUploaderOffline()
        {
            using (var relay = new GalreRen.EhNetServer().Start())
            {
                var model = await CopterModelLoggingInAsync(relay, "wrong");
                var uploader = model.PrireRaServerReportUploader;

                Assert.False(await CloudLoginTests.WaitAsync(() => uploader.IsConnected, 5));
                model.PrireRaServerReportUploader.Add(UploadAction.Track);
                Assert.True(relay.Frames.IsEmpty);

                uploader.StopProcess();
                await model.Copter.DisconnectAsync();
                model.Dispose();
            }
        }
    }
}
