/*
 * Drives the About page: it reads the running assembly's version and asks an UpgradeManager, built
 * from two config keys, whether a newer version exists. The result is exposed through bindable
 * properties. A check runs on command, or once automatically when InternetChecker reports a
 * connection. Upgrading opens a description dialog and then a download dialog bound to this same
 * instance, whose Loaded handler downloads the .msi, reports progress through Percent and launches
 * the installer. The URL, version and description stored by a successful check are what the
 * upgrade later uses, so a check must come first.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using static PrireRa.IndustryToolDesktop.Helpers.SystemEnvir;
using System.Threading.Tasks;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class AboutSoftwareViewModel : ViewModelBase
    {
        #region 字段

        /// <summary>
        /// Built once in the constructor and used both for the version check and for the download.
        /// </summary>
        private readonly UpgradeManager _upgradeManager;
        private readonly string _upgradeSoftwareName;
        /// <summary>
        /// Set only when a check finds a newer version; a later check that finds none does not
        /// clear it, but UpgradeCommand still only proceeds while IsNewVersion is true.
        /// </summary>
        private string urlNewVersion;
        /// <summary>
        /// A new source is created for each download; CancelCommand cancels whichever was created
        /// last, and it stays null until the first download, hence the null-conditional call there.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Fed by the download progress callback; the download view can bind to it because its
        /// DataContext is this instance.
        /// </summary>
        private int _Percent;
        public int Percent
        {
            get { return _Percent; }
            set
            {
                Set<int>(ref _Percent, value);
            }
        }

        /// <summary>
        /// Gates UpgradeCommand: the command does nothing while this is false.
        /// </summary>
        private bool _IsNewVersion;
        public bool IsNewVersion
        {
            get { return _IsNewVersion; }
            set
            {
                Set<bool>(ref _IsNewVersion, value);
            }
        }

        private string _CurrVersion;
        public string CurrVersion
        {
            get { return _CurrVersion; }
            set
            {
                Set<string>(ref _CurrVersion, value);
            }
        }

        private string _NewVersion;
        public string NewVersion
        {
            get { return _NewVersion; }
            set
            {
                Set<string>(ref _NewVersion, value);
            }
        }

        /// <summary>
        /// True for the duration of CheckNewVersion, which lets the connection handler avoid
        /// starting an overlapping check.
        /// </summary>
        private bool _IsChecking;
        public bool IsChecking
        {
            get { return _IsChecking; }
            set
            {
                Set<bool>(ref _IsChecking, value);
            }
        }
        private string _Description;
        public string Description
        {
            get { return _Description; }
            set
            {
                Set<string>(ref _Description, value);
            }
        }
        /// <summary>
        /// Once set it is never reset, so the automatic check on reconnect happens at most once per
        /// instance.
        /// </summary>
        private bool _hasRequested;
        #endregion

        #region Commands

        private ICommand _CheckIfNewVersionCommand;
        public ICommand CheckIfNewVersionCommand
        {
            get
            {
                // The check result has three states: false shows an already-latest box, null shows
                // a failure box, and true shows nothing here because the bound properties already
                // carry the new version.
                return _CheckIfNewVersionCommand ?? (_CheckIfNewVersionCommand = new RelayCommand(async () =>
                {
                    var checkResult = await CheckNewVersion();
                    if (checkResult == false)
                    {
                        PrireRaMessageBox.Show(App.LangMgr.GetResource(ResourceConst.HINT_ALREADY_LATEST_VERSION), App.LangMgr.GetResource(ResourceConst.MESSAGE_CAPTION), PrireraMessageBoxButton.Close, PrireraMessageBoxImage.OK);
                    }
                    else if (checkResult == null)
                    {
                        var resStr = App.LangMgr.GetResource(ResourceConst.HINT_VERSION_UPDATE_FAILED);
                        // The internet hint is appended only when the checker reports no
                        // connection, so a server-side failure gets the plain message.
                        if (!InternetChecker.IsConnected)
                        {
                            resStr += App.LangMgr.GetResource(ResourceConst.CHECK_INTERNET);
                        }
                        PrireRaMessageBox.Show(resStr, App.LangMgr.GetResource(ResourceConst.MESSAGE_CAPTION), PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Error);
                    }
                }));
            }
        }

        private ICommand _ViewHelpCommand;
        public ICommand ViewHelpCommand
        {
            get
            {
                return _ViewHelpCommand ?? (_ViewHelpCommand = new RelayCommand(() =>
                {
                    // Opens the URL stored under URL_DOWNLOAD in the application resources with
                    // the shell's default handler.
                    Process.Start(Application.Current.TryFindResource(ResourceKeyConst.URL_DOWNLOAD).ToString());
                }));
            }
        }

        private ICommand _UpgradeCommand;
        public ICommand UpgradeCommand
        {
            get
            {
                // The parameter is a UI element used only to find the owning window for the
                // dialogs and for closing the app afterwards.
                return _UpgradeCommand ?? (_UpgradeCommand = new RelayCommand<System.Windows.UIElement>((e) =>
                {
                    if (IsNewVersion)
                    {
                        #region 更新说明
                        
                        // The description dialog gets its own view model from the container, with
                        // the current Description and NewVersion copied into it.
                        var des = SimpleIoc.Default.GetInstance<UpgradeDescriptionViewModel>();
                        des.Description = Description;
                        des.NewVersion = NewVersion;

                        var win1 = new WinCommon4()
                        {
                            DataContext = des,
                            Content = new UpgradeDescriptionView(),
                            Owner = Window.GetWindow(e),
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Width = 450,
                            SizeToContent =SizeToContent.Height
                        };

                        // ShowDialog returns a nullable bool, and only an explicit true continues;
                        // false or closing the window abandons the upgrade.
                        var result=win1.ShowDialog();

                        #endregion 更新说明
                        if (result==true)
                        {
                            #region 下载新版本
                            // CreateDirectory does nothing if the Update folder under the base
                            // directory already exists.
                            string newpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update");
                            Directory.CreateDirectory(newpath);
                            var localFilename = Path.Combine(newpath, this._upgradeSoftwareName + "V" + NewVersion + ".msi");
                            this._cts = new CancellationTokenSource();
                            // DataContext is this instance so the download view binds to Percent
                            // and CancelCommand directly.
                            var win = new WinCommon4()
                            {
                                DataContext = this,
                                Content = new DownloadNewVersionView(),
                                Owner = Window.GetWindow(e),
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Width = 400,
                                Height = 180
                            };

                            //窗口加载后执行开始下载新版本到本地。
                            async void win_Loaded(object ss, System.Windows.RoutedEventArgs ee)
                            {
                                // The download starts in Loaded so the modal window is already
                                // showing while it runs; a false result matches neither branch
                                // below, so the window then stays open until the user closes it.
                                var downloadResult = await this._upgradeManager.Download(this.urlNewVersion, localFilename, (p) => { Percent = p; }, this._cts);
                                if (downloadResult == true)
                                {
                                    //启动新版本安装

                                    try
                                    {
                                        ProcessStartInfo info = new ProcessStartInfo();
                                        info.CreateNoWindow = true;
                                        info.FileName = localFilename;
                                        // After the installer process starts, the window hosting
                                        // the About page is closed.
                                        Process.Start(info);
                                      
                                        //关闭当前软件
                                        Window.GetWindow(e)?.Close();
                                    }
                                    catch (Exception ex)
                                    {
                                        // If the installer cannot be started, the error is logged
                                        // and only the download window closes.
                                        LogHelper.MainLog.Error(ex);
                                        //启动安装失败，关闭下载窗口。
                                        win.Close();

                                    }
                                }
                                else if (downloadResult == null)
                                {
                                    try
                                    {
                                        // The window may already be closed, for example by
                                        // CancelCommand, so any exception from Close is ignored.
                                        win.Close();
                                    }
                                    catch { }
                                    var resStr = App.LangMgr.GetResource(ResourceConst.HINT_VERSION_UPDATE_FAILED);
                                    if (!InternetChecker.IsConnected)
                                    {
                                        resStr += App.LangMgr.GetResource(ResourceConst.CHECK_INTERNET);
                                    }
                                    PrireRaMessageBox.Show(resStr, App.LangMgr.GetResource(ResourceConst.MESSAGE_CAPTION), PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Error);
                                }
                            }
                            // The handler is attached before the blocking ShowDialog and detached
                            // after it returns.
                            win.Loaded += win_Loaded;

                            win.ShowDialog();
                            win.Loaded -= win_Loaded;

                            #endregion
                        }
                        
                    }
                }));
               
            }
        }


        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                // Cancels the running download's token first, then closes the window that contains
                // the element, which is the download dialog.
                return _CancelCommand ?? (_CancelCommand = new RelayCommand<UIElement>((e) =>
                {
                    //终止下载
                    _cts?.Cancel();
                    try
                    { //关闭窗口。
                        Window.GetWindow(e)?.Close();
                    }
                    catch (Exception) { }
                }));

            }
        }


        private ICommand _ShowDescriptionCommand;
        public ICommand ShowDescriptionCommand
        {
            get
            {
                return _ShowDescriptionCommand ?? (_ShowDescriptionCommand = new RelayCommand<UIElement>((e) =>
                {
                    // Reuses the description view, but binds it to this instance, so it shows this
                    // view model's Description and NewVersion rather than copies.
                    new WinCommon4()
                    {
                        DataContext = this,
                        Content = new UpgradeDescriptionView(),
                        Owner = Window.GetWindow(e),
                        Title = App.LangMgr.GetResource(ResourceConst.UPGRADE_DESCRIPTION),
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Width = 400,
                        Height = 180
                    }.ShowDialog();

                }));

            }
        }

        #endregion

        public AboutSoftwareViewModel()
        {
            // Version.ToString gives all four parts, for example 1.2.3.4.
            CurrVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            //需要提前修改“prirera.industrytooldesktop.exe.config”配置文件。
            _upgradeSoftwareName = ConfigHelper.ReadKeyValue("upgradeSoftwareName");
            // Address of the version checking service passed to UpgradeManager.
            string url = ConfigHelper.ReadKeyValue("versionCheckingService");
            _upgradeManager = new UpgradeManager(this._upgradeSoftwareName, url);
            // Subscribes to a static event, so a reconnect can trigger the automatic check below.
            InternetChecker.ConnectionStateChanged += InternetChecker_ConnectionStateChanged;

        }
        ~AboutSoftwareViewModel()
        {
            InternetChecker.ConnectionStateChanged -= InternetChecker_ConnectionStateChanged;
        }

        async Task<bool?> CheckNewVersion()
        {
            IsChecking = true;
            var version = Assembly.GetEntryAssembly().GetName().Version;
            var currVersion = string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision); //软件当前版本
            // Returns a flag for whether a newer version exists, plus an info object carrying
            // Version, Url and Description.
            var (item1, item2) = await _upgradeManager.CheckIfNewVersionExisted(currVersion);
            IsNewVersion = item1;
            if (IsNewVersion)
            {
                NewVersion = item2.Version;
                urlNewVersion = item2.Url;
                Description = item2.Description;
                IsChecking = false;
                return true;
            }
            else
            {
                // Clears the shown version and description, but urlNewVersion keeps any earlier
                // value.
                NewVersion = null;
                Description = null;
                IsChecking = false;
                // A null info object means the check itself failed and yields null; otherwise
                // false means the current version is the latest.
                return item2 == null ? (bool?)null : false;
            }
        }

        async void InternetChecker_ConnectionStateChanged(bool bConnected)
        {
            // Runs an automatic check only when connected, when no automatic request has been made
            // yet and when no check is in progress.
            if (bConnected && !this._hasRequested && !IsChecking)
            {
                // The flag is set before awaiting, so a further connection event during the check
                // cannot start a second one.
                this._hasRequested = true;
                await CheckNewVersion();
            }
        }
    }
}
