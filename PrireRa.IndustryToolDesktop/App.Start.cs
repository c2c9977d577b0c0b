using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using PrireRa.IndustryToolDesktop.ViewModel;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop
{
    public partial class App
    {
        partial void StartChain()
        {
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            var locator = new ViewModelLocator();
            Resources["Locator"] = locator;

            // 注册校验: 未通过时启动窗口显示注册码输入, 取消则退出
            var startViewModel = new StartViewModel();
            var startWin = new StartWin { DataContext = startViewModel };
            startWin.Loaded += (s, e) => startViewModel.ViewLoadedCommand.Execute(e);
            if (startWin.ShowDialog() != true)
            {
                Shutdown();
                return;
            }

            _ = MapAndCopterRefViewModelBase2.LoadNoflyZones();   // 禁飞区: 地图界面共用, 启动时读一次

            WinMain = new Window
            {
                Content = new MainView4Ex { DataContext = locator.Main },
                WindowStyle = WindowStyle.None,
                WindowState = WindowState.Maximized,
            };
            WinMain.Deactivated += (s, e) => Messenger.Default.Send(new MainWindowDeactivedMvvmMsg());
            WinMain.KeyDown += (s, e) => Messenger.Default.Send(new MainWindowKeyDownMvvmMsg { Args = e });
            WinMain.Closing += (s, e) =>
            {
                var closing = new MainWindowClosingMvvmMsg();
                Messenger.Default.Send(closing);
                e.Cancel = closing.Cancel;
            };
            MainWindow = WinMain;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            WinMain.Show();
        }
    }
}
