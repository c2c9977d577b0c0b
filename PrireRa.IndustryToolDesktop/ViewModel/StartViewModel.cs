/*
 * View model for a startup registration window. On load it runs a registration check on a worker
 * thread and waits at most 10 seconds for it. If registration fails, it sets IsNeededToRegister so
 * the view can ask for a key. It then initializes the parameter source and copies feature flags
 * into static settings of the flight view models. Submitting a 32-character key registers online
 * and closes the window with DialogResult true on success, while Cancel only closes it. Several
 * bound properties are assigned from thread-pool threads through Set.
 */
using GalaSoft.MvvmLight;
using Ioc = GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Windows;
using System.Reflection;
using System.Windows.Controls;
using System.Threading;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.SoftwareRegister.Framework;
using static PrireRa.IndustryToolDesktop.Helpers.SystemEnvir;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class StartViewModel : ViewModelBase
    {
        private string _Tip;
        private string _Key;
        private bool _IsNeededToRegister = false;
        private bool _IsRegistering;
        private bool _IsKeyNotEmpty;

        /// <summary>
        /// Written by InitData and SubmitCommand from background tasks; the load and submit
        /// handlers both decide whether to close the window by comparing it with RegisterSucceed.
        /// </summary>
        private RegisterErrorCode _ErrorCode;

        private ICommand _ViewLoadedCommand;
        private ICommand _SubmitCommand;
        private ICommand _CancelCommand;

        public string Tip
        {
            get
            {
                return _Tip;
            }
            set
            {
                Set(nameof(Tip), ref _Tip, value);
            }
        }

        public string Key
        {
            get
            {
                return _Key;
            }
            set
            {
                Set(nameof(Key), ref _Key, value);
            }
        }

        public bool IsNeededToRegister
        {
            get
            {
                return _IsNeededToRegister;
            }
            set
            {
                Set(nameof(IsNeededToRegister), ref _IsNeededToRegister, value);
            }
        }

        public RegisterErrorCode ErrorCode
        {
            get
            {
                return _ErrorCode;
            }
            set
            {
                Set(nameof(ErrorCode), ref _ErrorCode, value);
            }
        }

        public bool IsRegistering
        {
            get
            {
                return _IsRegistering;
            }
            set
            {
                Set(nameof(IsRegistering), ref _IsRegistering, value);
            }
        }

        public bool IsKeyNotEmpty
        {
            get
            {
                return _IsKeyNotEmpty;
            }
            set
            {
                Set(nameof(IsKeyNotEmpty), ref _IsKeyNotEmpty, value);
            }
        }

        public ICommand ViewLoadedCommand
        {
            get
            {
                // The command is built once and cached. After InitData completes, a successful
                // registration closes the window with DialogResult true, so the dialog reports
                // success without showing the key form.
                return _ViewLoadedCommand ?? (_ViewLoadedCommand = new RelayCommand<RoutedEventArgs>(async (e) =>
                {
                    var element = e.Source as FrameworkElement;
                    // SynchronizationContext.Current is read here, before any Task.Run, so the
                    // timeout message box can later be sent back to this context; inside the
                    // worker it would not be available.
                    await InitData(SynchronizationContext.Current, Window.GetWindow(element));
                    if (ErrorCode == RegisterErrorCode.RegisterSucceed)
                    {
                        element.Dispatcher.Invoke(() =>
                        {
                            var win = Window.GetWindow(element);
                            win.DialogResult = true;
                            win.Close();
                        });
                    }
                }));
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private async Task InitData(SynchronizationContext uiContext, Window currentWin)
        {
            await Task.Run(async () =>
            {
                InternetChecker.BeginCheckingInternetEnvir();
                SoftwareRegisterHelper.RegisterServerAddress = ConfigHelper.ReadKeyValue("ModifyRegisterServerAddress");
                LogHelper.MainLog.Debug("开始注册! ----------- ");
                //在此检查的注册, 不应该超过10秒
                var signal = new ManualResetEventSlim();
                // InitRegedit runs in its own task that is never awaited; the only link back is
                // the signal it sets when done.
                Task.Run(() =>
                {
                    ErrorCode = SoftwareRegisterHelper.InitRegedit();
                    LogHelper.MainLog.Debug("完成注册! ----------- ");
                    signal.Set();
                });
                // Wait returns false after 10000 ms without the signal. The message is then shown
                // synchronously on the UI context, and the code goes on using ErrorCode as it
                // stands at that moment, while the inner task may still assign it later.
                if (!signal.Wait(10000))
                {
                    uiContext.Send((e) =>
                    {
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("E00002"), App.LangMgr.GetResource("M10000"), PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, currentWin);
                    }, null);
                }
                if (ErrorCode != RegisterErrorCode.RegisterSucceed)
                {
                    // Reflects whether a key is already stored by the register helper, not the Key
                    // typed in the form.
                    IsKeyNotEmpty = !string.IsNullOrEmpty(SoftwareRegisterHelper.CurrentKey);
                    await Task.Delay(100);
                    IsNeededToRegister = true;
                }

                //强制性先激活参数源
                Ioc.SimpleIoc.Default.GetInstance<ParameterMetaDataSource>().InitData();

                //若不是授权用户, 才需要禁用地图移动
                var config = Ioc.SimpleIoc.Default.GetInstance<FeatureConfigBase>();
                // A disabled mission UI forbids moving mission items and adding them by
                // double-click; guided control follows its own flag.
                MissionExCollectionBase.IsForbinnedUIMoving = !config.IsMissionUIEnabled;
                FlightControlViewModel2.IsAllowedGuided = config.IsGuidedUIEnabled;
                FlightPlanViewModel2.IsAllowedMissionMovingOrDoubleClickAdding = config.IsMissionUIEnabled;
            });
        }

        public ICommand SubmitCommand
        {
            get
            {
                return _SubmitCommand ?? (_SubmitCommand = new RelayCommand<UIElement>(async (e) =>
                {
                    // Null, empty or wrong-length keys fail locally without contacting the server.
                    // For example, a 31-character key gives KeyFormatError with IsKeyNotEmpty
                    // true, while an empty key gives KeyFormatError with IsKeyNotEmpty false.
                    if (string.IsNullOrEmpty(Key) || Key.Length != 32)
                    {
                        IsKeyNotEmpty = !string.IsNullOrEmpty(Key);
                        ErrorCode = RegisterErrorCode.KeyFormatError;
                        IsRegistering = false;
                        return;
                    }
                    await Task.Run(async () =>
                    {
                        // Clears any earlier error and marks the form busy before the online call.
                        ErrorCode = 0;
                        IsRegistering = true;
                        IsKeyNotEmpty = !string.IsNullOrEmpty(Key);
                        // The entry assembly's version string is sent along with the key.
                        var result = await SoftwareRegisterHelper.RegisterOnline(Key, Assembly.GetEntryAssembly().GetName().Version.ToString());
                        ErrorCode = result;
                        if (ErrorCode == RegisterErrorCode.RegisterSucceed)
                        {
                            IsNeededToRegister = false;
                            // On success the window stays open for 2 seconds, with
                            // IsNeededToRegister false and IsRegistering still true, before it is
                            // closed.
                            await Task.Delay(2000);
                            // The code is on a thread-pool thread here, so the window is closed
                            // through the element's dispatcher.
                            e.Dispatcher.Invoke(() =>
                            {
                                var win = Window.GetWindow(e);
                                if (win != null)
                                {
                                    win.DialogResult = true;
                                    win?.Close();
                                }
                            });
                        }
                        else
                        {
                            // Only failure clears IsRegistering, so the form can be submitted
                            // again.
                            IsRegistering = false;
                        }
                    });
                }));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Closes without setting DialogResult, so a dialog opened with ShowDialog returns
                // false.
                return _CancelCommand ?? (_CancelCommand = new RelayCommand<UIElement>((e) =>
                {
                    var win = Window.GetWindow(e);
                    win?.Close();
                }));
            }
        }
    }
}
