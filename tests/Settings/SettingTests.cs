using System;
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

        // as SoftwareSettingViewModel's constructor reads it at the program's next start (a domain of its own reads the file afresh)
        private static string ReadAtNextStart()
        {
            var domain = AppDomain.CreateDomain(nameof(SettingTests), null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("value", ConfigHelper.ReadKeyValue("SpeedUnitStr", "Km/h")));
            var value = (string)domain.GetData("value");
            AppDomain.Unload(domain);
            return value;
        }

        [Fact]
        public void SpeedUnitIsSavedIntoTheConfigFileAndReadAtTheNextStart()
        {
            // as SoftwareSettingViewModel saves a chosen speed unit, then a changed one
            ConfigHelper.SaveKeyValue("SpeedUnitStr", "m/s");
            ConfigHelper.SaveKeyValue("SpeedUnitStr", "Mph");
            Assert.Equal("Mph", Stored("SpeedUnitStr"));
            Assert.Equal("Mph", ReadAtNextStart());

            ConfigHelper.SaveKeyValue("SpeedUnitStr", "");
            Assert.Equal("Km/h", ReadAtNextStart());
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
