using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using PrireRa.IndustryToolDesktop;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.ViewModel;
using Xunit;

namespace DorreVia.Tests.Desktop
{
    /// <summary>
    /// The start chain as App.Start.cs runs it: ViewModelLocator's registrations, then the start window's view model
    /// (the licence gate). No window runs under Mono: the start window is the stand-in Window. Each test runs in its own
    /// application domain, as the program has its own container: the locator's registrations stay out of other tests'.
    /// </summary>
    public class StartChainTests
    {
        private static string RunInOwnDomain(CrossAppDomainDelegate start)
        {
            var domain = AppDomain.CreateDomain(nameof(StartChainTests), null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(start);
            return (string)domain.GetData("result");
        }

        // App.OnStartup's language manager; with no resources it answers "" for every key (by reflection: the tests
        // compile against the WPF stand-ins, whose ResourceDictionary is not the one 015 names)
        internal static void StartLanguageManager()
        {
            if (App.LangMgr == null) typeof(App).GetProperty("LangMgr").SetValue(null, Activator.CreateInstance(typeof(MultiLanguageManager), new object[] { null }));
        }

        [Fact]
        public void StartWithNoLicenceStaysAtTheKeyEntry()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"software\prireRa\Register"))
            {
                Assert.Null(key.GetValue("EngineeringCode"));
            }
            var result = RunInOwnDomain(() =>
            {
                StartLanguageManager();
                new ViewModelLocator();
                var startViewModel = new StartViewModel();
                var startWin = new System.Windows.Window();
                // ViewLoadedCommand's InitData (its handler can't be compiled under Mono, whose WindowsBase has no
                // Dispatcher.Invoke(Action)); it closes the window with DialogResult true only on RegisterSucceed
                var initData = typeof(StartViewModel).GetMethod("InitData", BindingFlags.NonPublic | BindingFlags.Instance);
                var init = (Task)initData.Invoke(startViewModel, new object[] { SynchronizationContext.Current, startWin });
                AppDomain.CurrentDomain.SetData("result", string.Join("|", init.Wait(30000), startViewModel.IsNeededToRegister,
                    startViewModel.ErrorCode, SoftwareRegisterHelper.LevelType, startWin.DialogResult));
            });
            Assert.Equal("True|True|Failed|UnRegister|", result);
        }

        [Fact]
        public void KeyEntryRefusesAKeyNotOf32CharactersWithoutAskingTheServer()
        {
            var startViewModel = new StartViewModel { Key = "0123456789ABCDEF" };
            startViewModel.SubmitCommand.Execute(null);
            Assert.Equal(PrireRa.SoftwareRegister.Framework.RegisterErrorCode.KeyFormatError, startViewModel.ErrorCode);
            Assert.True(startViewModel.IsKeyNotEmpty);
            Assert.False(startViewModel.IsRegistering);
        }
    }
}
