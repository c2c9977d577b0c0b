using System.Configuration;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.Settings
{
    public class SettingTests
    {
        private static string Stored(string key) =>
            ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key]?.Value;

        [Fact]
        public void SpeedUnitIsSavedIntoTheConfigFile()
        {
            // the settings tab's speed unit, chosen then changed (its constructor reads the file at the next start; made
            // without it here, as it sends every stored setting to the camera panels that other tests' drones leave open)
            var vm = (SoftwareSettingViewModel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(SoftwareSettingViewModel));
            vm.SpeedUnitStr = "m/s";
            Assert.Equal("m/s", Stored("SpeedUnitStr"));
            vm.SpeedUnitStr = "Mph";
            Assert.Equal("Mph", Stored("SpeedUnitStr"));
            ConfigHelper.SaveKeyValue("SpeedUnitStr", "");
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
