using System;
using System.Linq;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using PrireRa.IndustryToolDesktop;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using DorreVia.Tests.Database;
using Xunit;

namespace DorreVia.Tests.Desktop
{
    /// <summary>
    /// Tab 3 of the main view (DroneParmSettingViewModel): the program's fixed presets, then the user's own from the local
    /// database. Runs in its own application domain, as App.LangMgr and the database file are the program's statics.
    /// </summary>
    public class DroneParmSettingTests
    {
        [Fact]
        public void FixedPresetsStayFirstAfterTheFirstRequestAndOnlyTheyTakeTheNewCulturesTexts()
        {
            var domain = AppDomain.CreateDomain(nameof(DroneParmSettingTests), null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(() =>
            {
                var database = new TempDatabase();
                SystemEnvir.DataProvider.AddDroneParmSetting(null, new DroneParmSetting { Name = "survey", Description = "mine", TakeOffHeight = 30 }).Wait();

                // App.OnStartup's language manager over the texts of a culture (by reflection: the tests compile against
                // WPF's reference assemblies, the stand-in ResourceDictionary runs)
                var texts = Activator.CreateInstance(typeof(MultiLanguageManager).GetConstructors()[0].GetParameters()[0].ParameterType);
                Action<string, string> setText = (key, text) => texts.GetType().GetProperty("Item").SetValue(texts, text, new object[] { key });
                setText("MacroDefaultDesc1", "Default");
                setText("MacroDefaultSafety1", "Safety");
                typeof(App).GetProperty("LangMgr").SetValue(null, Activator.CreateInstance(typeof(MultiLanguageManager), texts));

                var tab3 = new DroneParmSettingViewModel();
                var list = tab3.DroneParmSettingCollection.Collection;
                var deadline = DateTime.UtcNow.AddSeconds(30);
                while (list.Count < 4 && DateTime.UtcNow < deadline) Thread.Sleep(50);
                Func<string> listed = () => string.Join(",", list.Select(s => s.Name + (s.CanModify ? "" : "*")));
                var first = listed();

                setText("MacroDefaultDesc1", "Standard");
                Messenger.Default.Send(new LocalCultureChangedMvvmMsg { CultrueName = "en-US" });
                AppDomain.CurrentDomain.SetData("result", first + "|" + listed());
                database.Dispose();
            });
            Assert.Equal("Default*,Safety*,Safety(V2.0)*,survey|Standard*,Safety*,Safety(V2.0)*,survey", domain.GetData("result"));
        }
    }
}
