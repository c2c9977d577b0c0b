using System.Configuration;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.Settings
{
    /// <summary>
    /// A software setting (as SoftwareSettingViewModel saves its speed unit, lat/lng format and PTZ auto-middle)
    /// is written into the program's config file by ConfigHelper and read back from it.
    /// </summary>
    public class SettingTests
    {
        private static string Stored(string key) =>
            ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key]?.Value;

        [Fact]
        public void SettingIsAddedThenChangedInTheConfigFile()
        {
            ReportUploadTests.SetSetting("SpeedUnitStr", "m/s");
            Assert.Equal("m/s", Stored("SpeedUnitStr"));
            Assert.Equal("m/s", ConfigHelper.ReadKeyValue("SpeedUnitStr", "Km/h"));

            ReportUploadTests.SetSetting("SpeedUnitStr", "Mph");
            Assert.Equal("Mph", Stored("SpeedUnitStr"));
            Assert.Equal("Mph", ConfigHelper.ReadKeyValue("SpeedUnitStr", "Km/h"));

            ReportUploadTests.SetSetting("SpeedUnitStr", "");
            Assert.Equal("Km/h", ConfigHelper.ReadKeyValue("SpeedUnitStr", "Km/h"));
        }

        [Fact]
        public void CameraSetupEditsACopyAndSaveHandsItToTheCamera()
        {
            // made without its constructor, whose file watcher uses WPF's WeakEventManager (not in Mono's WindowsBase)
            var camera = (CameraModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(CameraModel));
            camera.CameraParam = new CameraParam { ResolutionValue = 200 };
            var vm = new SetupForOneCameraViewModel { SelectedCamera = camera };
            vm.ViewLoadedCommand.Execute(null);
            vm.SelectedCameraParam.ResolutionValue = 800;
            Assert.Equal(200, camera.CameraParam.ResolutionValue);

            vm.SaveCommand.Execute(null);
            Assert.Equal(800, camera.CameraParam.ResolutionValue);
        }
    }
}
