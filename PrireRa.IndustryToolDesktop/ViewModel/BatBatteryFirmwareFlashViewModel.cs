/*
 * Lets the user pick a .bin file and send it to the connected copter as battery firmware, with
 * progress shown in a modal window, and restores a battery protection parameter when the view
 * closes. Transfer progress flows from _progress through Progress_ProgressChanged into
 * _progressReportViewModel, which is the progress window's DataContext. The select-file command
 * opens that window, and the window's Loaded handler starts the transfer. The close command writes
 * copter_battery_protect as 0, reads it back and records the result on the copter model.
 */
using PrireRa.Copters;
using PrireRa.FileTransfer;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WinForm = System.Windows.Forms;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class BatBatteryFirmwareFlashViewModel : ViewModelBase
    {
        #region 变量

        /// <summary>
        /// Starts true in the constructor; the close command clears it while the parameter write
        /// and read are in flight.
        /// </summary>
        private bool _IsEnabledView;
        private int _Percent;
        private CopterModel _CopterModel;
        /// <summary>
        /// Progress&lt;T&gt; posts each report to the synchronization context that was current when
        /// it was constructed, so Progress_ProgressChanged runs there.
        /// </summary>
        protected readonly Progress<ProgressReport> _progress;
        /// <summary>
        /// One instance is shared by every transfer; its Step is reset to 0 before each progress
        /// window opens.
        /// </summary>
        private readonly ProgressReportViewModel _progressReportViewModel;
        bool cancle;
        #endregion

        #region 属性

        public CopterModel CopterModel
        {
            get
            {
                return _CopterModel;
            }
            set
            {
                Set(ref _CopterModel, value);
            }
        }

        public int Percent
        {
            get
            {
                return _Percent;
            }
            set
            {
                Set(ref _Percent, value);
            }
        }


        public bool CloseWhenCancelDialogOfSelectedFile { get => cancle; set => cancle = value; }
        #region 是否可点
        public bool IsEnabledView
        {
            get
            {
                return _IsEnabledView;
            }
            set
            {
                Set(ref _IsEnabledView, value);
            }
        }


        #endregion
        #endregion

        #region 命令
        private ICommand _SelectFileCommand;

        public ICommand SelectFileCommand
        {
            get
            {
                // The command is built on first access and reused after that.
                return _SelectFileCommand ?? (_SelectFileCommand = new RelayCommand<UIElement>(e =>
                {
                    Window winParent = null;
                    // e is the element that raised the command; its window is hidden during the
                    // transfer and closed or shown again according to the result.
                    if (e != null)
                    {
                        winParent = Window.GetWindow(e);
                    }

                    WinForm.OpenFileDialog ofg = new WinForm.OpenFileDialog() { Filter = "bin files(*.bin)|*.bin" };
                    if (ofg.ShowDialog() == WinForm.DialogResult.OK)
                    {
                        CopterModel copterModel = this.CopterModel;
                        if (copterModel != null)
                        {
                            ICopter copterBase = copterModel.Copter;
                            // Only an EHCopter is sent the file; any other copter type leaves the
                            // dialog without effect.
                            EHCopter copter = copterBase as EHCopter;
                            if (copter != null)
                            {
                                // The reset stops the previous run's percentage from showing when
                                // the window opens.
                                _progressReportViewModel.Step = 0;
                                var winUpgradeApp = new WinProgressReport()
                                {
                                    Owner = Application.Current.MainWindow,
                                    DataContext = _progressReportViewModel,
                                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                                };
                                // The handler runs once the progress window is loaded, so the
                                // transfer starts only after the window is visible while
                                // ShowDialog below is still blocking.
                                async void CurrentErrorMsgForBatBatteryUpgradeOK_Loaded(object sender, RoutedEventArgs ee)
                                {
                                    winParent?.Hide();

                                    Window win = sender as Window;
                                    var result = await copter.SendFileAsync(FileType.BatBattery, ofg.FileName, 300000, _progress);
                                    // Success closes both windows and shows a modal done tip.
                                    // ClosedInAdvance closes only the parent window. Any other
                                    // result closes the progress window, shows a message and shows
                                    // the parent window again.
                                    if (result == FileTransferResult.Succeeded)
                                    {
                                        winParent?.Close();
                                        win?.Close();


                                        Window win2 = new WinCommon4()
                                        {
                                            SizeToContent = SizeToContent.WidthAndHeight,
                                            Owner = Application.Current.MainWindow,
                                            Content = new DoneTipForBatBatteryFlashView() { Width = 340, Height = 185 },
                                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                                        };
                                        win2.ShowDialog();
                                    }
                                    else if (result == FileTransferResult.ClosedInAdvance)
                                    {
                                        winParent?.Close();
                                    }
                                    else
                                    {
                                        win?.Close();

                                        PrireRaMessageBox.Show(App.LangMgr.GetResource("LB_F1_InformationFlashGcuTool_97"), App.LangMgr.GetResource("LB_CommonWords_8"), PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                                        winParent?.Show();
                                    }
                                }

                                winUpgradeApp.Loaded += CurrentErrorMsgForBatBatteryUpgradeOK_Loaded;

                                // WPF returns false from ShowDialog when the window closes without
                                // DialogResult set to true, so closing the progress window asks
                                // the copter to cancel sending.
                                var dr = winUpgradeApp.ShowDialog();
                                if (dr == false)
                                {
                                    copter.CancelFileSending();
                                }

                                // Detaching the handler stops it from staying attached to the
                                // finished window along with the file name and windows it
                                // captures.
                                winUpgradeApp.Loaded -= CurrentErrorMsgForBatBatteryUpgradeOK_Loaded;
                            }
                        }

                    }
                    else
                    {
                        winParent?.Close();
                    }
                }, false));
            }
        }

        private ICommand _CloseCommand;

        /// <summary>
        /// 获取关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // IsModifingBatteryProtectParam acts as a guard, so a second invocation during the
                // write only re-enables the view and closes the window.
                return _CloseCommand ?? (_CloseCommand = new RelayCommand<UIElement>(async e =>
                {
                    var copterModel = CopterModel;
                    if (copterModel != null && !copterModel.IsModifingBatteryProtectParam)
                    {
                        IsEnabledView = false;
                        copterModel.IsModifingBatteryProtectParam = true;
                        try
                        {
                            // The parameter is written, read back after 50 ms with a 2 * 1000 =
                            // 2000 argument, and IsEnabledBatteryUpdate becomes true only if the
                            // value read equals 1.
                            await copterModel.Copter.SetParamAsync("copter_battery_protect", 0);
                            await Task.Delay(50);
                            var temp = await copterModel.Copter.GetParamAsync("copter_battery_protect", 2 * 1000);
                            copterModel.IsEnabledBatteryUpdate = temp == 1;
                        }
                        catch (TimeoutException)
                        {
                            copterModel.IsModifingBatteryProtectParam = false;
                            IsEnabledView = true;
                            Window.GetWindow(e)?.Close();
                            return;
                        }

                        copterModel.IsModifingBatteryProtectParam = false;
                    }

                    // This is also reached when there is no copter model or a write is already
                    // running, and then only closes the window.
                    IsEnabledView = true;
                    Window.GetWindow(e)?.Close();
                }));
            }
        }
        #endregion

        #region 变量
        /// <summary>
        /// Holds the localized prefix for progress text, looked up on the first report and reused
        /// after that.
        /// </summary>
        string _preTip;
        #endregion
        #region 构造方法

        public BatBatteryFirmwareFlashViewModel()
        {
            _IsEnabledView = true;
            _progress = new Progress<ProgressReport>();
            _progressReportViewModel = new ProgressReportViewModel()
            {
                Step = 0,
                MaxStep = 100
            };
            _progress.ProgressChanged += Progress_ProgressChanged;
        }

        private void Progress_ProgressChanged(object sender, ProgressReport e)
        {
            // The close button stays disabled until the first report arrives.
            _progressReportViewModel.IsEnabledCloseBtn = true;
            _progressReportViewModel.Step = e.CurrentPercent;
            _preTip = _preTip ?? App.LangMgr.GetResource("LB_F1_InformationFlashFCU_66");
            // With prefix P and CurrentPercent 42 the text reads "P:42%", and Step 42 is measured
            // against MaxStep 100.
            _progressReportViewModel.Text = string.Format("{0}:{1}%", _preTip, e.CurrentPercent);

        }
        #endregion
    }

}
