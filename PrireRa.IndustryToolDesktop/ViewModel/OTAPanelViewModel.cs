/*
 * Drives an over-the-air firmware update for the selected load device, plus a small progress
 * dialog model. The file command opens a dialog filtered by the device's SN code and checks each
 * chosen name. A single file is used directly, while several are packed into one temporary file
 * and each file's size is recorded. The update command sends that file, the board count, the SN
 * code and the sizes to an EHCopter, deletes the temporary pack, and on success waits and
 * refreshes the device list. These inputs pass only through private fields set by ProcessFile, so
 * a file must be picked before sending, and SelectedLoadDevice must be set before either.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using System.Runtime.CompilerServices;
using PrireRa.IndustryToolDesktop.Views;
using System.Windows.Forms;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.FileTransfer;
using PrireRa.UserToolkit.Lib;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class OTAPanelViewModel : FirmwareUpdateViewModelBase
    {
        /// <summary>
        /// Path sent to the device: the chosen file itself, or the temporary pack when several
        /// files were chosen; cleared at the start of each pick.
        /// </summary>
        private string _filename;
        /// <summary>
        /// Byte length of each chosen file in sorted order; the array always has four slots, and
        /// slots past the chosen count stay zero.
        /// </summary>
        private int[] _fileSizes;
        /// <summary>
        /// Number of files chosen, passed to the device as the board count.
        /// </summary>
        private ushort _boardNum;
        /// <summary>
        /// SN code passed with the transfer; empty when the device reports "N/A".
        /// </summary>
        private string _snCode;
        /// <summary>
        /// True only when _filename is the temporary pack, which SendFirmware deletes after the
        /// transfer.
        /// </summary>
        private bool _isCombinedFile;
        private EHCopter.LoadDevice dus;
        private ICommand _ViewLoadedCommand;
        private ICommand _OpenFileDialogCommand;
        private ICommand _UpdateFirmwareCommand;
        private ICommand _ReupdateFirmwareCommand;

        /// <summary>
        /// Device whose SN code picks the file filter, the multi-file mode and the failure message;
        /// ProcessFile and OKCommand both read it. Only derived classes can read it back.
        /// </summary>
        public EHCopter.LoadDevice SelectedLoadDevice
        {
            protected get => dus;
            set => dus = value;
        }
        /// <summary>
        /// Captures the parent window from the loaded element, and only when that window has an
        /// owner resets the file choice and result flags, so a reopened panel starts on tab 1 with
        /// nothing selected.
        /// </summary>
        public override ICommand ViewLoadedCommand => _ViewLoadedCommand ?? (_ViewLoadedCommand = new RelayCommand<UIElement>(e =>
        {
            winParent = Window.GetWindow(e);
            if (winParent.Owner != null)
            {
                winParent = winParent.Owner;//如果之前的窗体没关闭，在打开窗口执行加载数据
                // Climbs one more level when the owner itself has an owner; otherwise keeps the
                // first owner.
                winParent = winParent.Owner ?? winParent;
                FirmwareFilename = string.Empty;
                IsSelectedTheFile = false;
                Result = FirmwareUpdateResult.None;
                IsUpdatedSuccessfully = false;
                IsBootloaderUpdating = false; // 复位
                SelectedTabIndex = 1;
            }
        }));

        public override ICommand OpenFileDialogCommand => _OpenFileDialogCommand ?? (_OpenFileDialogCommand = new RelayCommand<UIElement>(e =>
        {
            ProcessFile();
        }));

        public override ICommand UpdateFirmwareCommand => _UpdateFirmwareCommand ?? (_UpdateFirmwareCommand = new RelayCommand<UIElement>(e =>
        {
            SendFirmware();
        }));

        /// <summary>
        /// Cancels the copter's running transfer and sends again with the same picked file; if the
        /// earlier SendFirmware has not yet cleared IsProcessing, the new call returns at once.
        /// </summary>
        public override ICommand ReUpdateFirmwareCommand => _ReupdateFirmwareCommand ?? (_ReupdateFirmwareCommand = new RelayCommand<UIElement>(e =>
        {
            if (CopterModel.Copter is PrireRa.Copters.EHCopter copter)
            {
                copter.CancelFileSending();
                SendFirmware();
            }
        }));

        /// <summary>
        /// Closes the window holding the element, then, if the panel is on tab 4 (where
        /// SendFirmware always finishes) and the SN code is "F4" or "N/A", shows the update-failed
        /// message on the UI thread.
        /// </summary>
        public override ICommand OKCommand => _OKCommand ?? (_OKCommand = new RelayCommand<UIElement>(e =>
        {
            if (e != null)
            {
                var win = Window.GetWindow(e);
                win?.Close();
                if (SelectedTabIndex == 4)  //升级失败
                {
                    if (SelectedLoadDevice.SNCode == "F4" || SelectedLoadDevice.SNCode == "N/A")
                    {
                        RunOnUIThread(() =>
                        {
                            PrireRaMessageBox.Show(App.LangMgr.GetResource("UpDateFailed"),
                                "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, null,
                                "", "", "");
                        }, true);
                    }
                }
            }

        }));

        /// <summary>
        /// This panel has no unload or bootloader handling, so these commands are null.
        /// </summary>
        public override ICommand ViewUnloadedCommand => null;

        public override ICommand StartBLUpdatingCommand => null;

        public override ICommand CancelBLUpdatingCommand => null;

        /// <summary>
        /// Builds the send inputs from a file dialog. Any exception, including one from a null
        /// SelectedLoadDevice, is only logged.
        /// </summary>
        void ProcessFile()
        {
            _filename = String.Empty;

            try
            {
                // 选择升级文件
                var sn = SelectedLoadDevice.SNCode;
                if (sn != null)
                {
                    // "N/A" devices look for files ending in FC.bin; others use their SN code, so
                    // SN code F4 gives the filter *F4.bin.
                    var strSn = sn == "N/A" ? "FC" : SelectedLoadDevice.SNCode.ToString();

                    // E216新飞控改为4飞控的升级方式
                    var is4CBoardsCopter = LoadDeviceHelper.SNListWith4Boards.Contains(sn);

                    // Several files may be picked only for SN codes in the four-board list.
                    var ofd = new OpenFileDialog
                    {
                        Filter = $"{App.LangMgr.GetResource("Fwfiles")}(*{strSn}.bin)|*{strSn}.bin",
                        Multiselect = is4CBoardsCopter//可以同时加载多个
                    };
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        //检查升级文件名格式
                        foreach (var filename in ofd.FileNames)
                        {
                            // Each name must split on underscores into at least three parts with a
                            // numeric third part: a_b_2 gives a, b, 2 and passes, while a_b gives
                            // two parts and rejects the whole pick.
                            var fileSplits = Path.GetFileNameWithoutExtension(filename).Split('_');
                            if (fileSplits.Length < 3 || !uint.TryParse(fileSplits[2], out uint boardIndex))
                            {
                                PrireRaMessageBox.Show(App.LangMgr.GetResource("FilenameInvalid"),
                                    "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information,
                                    null, "", "", "");
                                return;
                            }
                        }

                        //如果选择的是多个固件，则文件名排序
                        var files = ofd.FileNames.ToArray();
                        // Ordinal case-insensitive sort, so the display, the array handed to
                        // PackFileHelper and the _fileSizes slots all follow one sequence.
                        Array.Sort(files, (a, b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase));

                        //选择的固件文件显示赋值
                        FirmwareFilename = string.Empty;
                        // Each name is prefixed with a newline, so the shown text starts with a
                        // blank line.
                        foreach (var name in files)
                        {
                            //多个显示凭借
                            FirmwareFilename += "\n" + name;
                        }

                        // This check runs after the names are displayed, so a rejected four-board
                        // pick still shows its names but leaves IsSelectedTheFile unchanged.
                        if (is4CBoardsCopter && files.Length != 4)
                        {
                            PrireRaMessageBox.Show(App.LangMgr.GetResource("FilenameInvalid"),
                                "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information,
                                null, "", "", "");
                            return;
                        }

                        IsSelectedTheFile = true;

                        _fileSizes = new int[4];
                        _boardNum = (ushort)files.Length;
                        _snCode = sn == "N/A" ? string.Empty : sn.ToString();

                        // Two or more files are packed into a new .bin with a generated name after
                        // their sizes are recorded; if packing fails, the pick stops with an error
                        // and _filename stays empty.
                        if (files.Length > 1)
                        {
                            for (int i = 0; i < files.Length; i++)
                            {
                                _fileSizes[i] = (int)new FileInfo(files[i]).Length;
                            }
                            var filepath = FilenameCreateHelper.CreateUnionFilenameWithoutExt("gifts") + ".bin";
                            if (PackFileHelper.ToPackAsOneFile(files, filepath) == true)
                            {
                                _filename = filepath;
                            }
                            else
                            {
                                PrireRaMessageBox.Show(App.LangMgr.GetResource("UnknownError"),
                                    "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information,
                                    null, "", "", "");
                                return;
                            }

                            _isCombinedFile = true;
                        }
                        else if (files.Length == 1)
                        {
                            _filename = files[0];
                            _fileSizes[0] = (int)new FileInfo(_filename).Length;
                            _isCombinedFile = false;
                        }
                        else if (files.Length == 0)
                        {
                            _isCombinedFile = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Debug(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void SendFirmware()
        {
            // Reentry guard: a call made while a transfer runs is ignored.
            if (IsProcessing)
                return;

            IsProcessing = true;
            Result = FirmwareUpdateResult.None;
            // Tab 2 is shown for the whole transfer.
            SelectedTabIndex = 2;

            var copter = CopterModel.Copter;
            var eHCopter = copter as PrireRa.Copters.EHCopter;
            // When the copter is not an EHCopter, nothing is sent and the panel goes to tab 4 with
            // Result left as None.
            if (eHCopter != null)
            {
                // Sends the inputs ProcessFile left behind; because of ConfigureAwait(false), the
                // code after this await may run off the UI context.
                FileTransferResult result = await eHCopter.SendOTAFileAsync(_filename, _boardNum,
                    _snCode, _fileSizes, 30000, _progress).ConfigureAwait(false);

                // The temporary pack is deleted whatever the outcome, before the result is
                // examined.
                if (_isCombinedFile)
                    DeleteTempFile();

                if (result == FileTransferResult.Succeeded)
                {
                    //监控重启设备
                    await Task.Delay(10000).ConfigureAwait(false); //间隔重启
                    // After the restart delay, the heartbeat counter is polled in 200 ms steps,
                    // and a further 3 seconds pass before the device list is reloaded.
                    ulong heartbeatCountOrded = eHCopter.HeartbeatCount;
                    while (eHCopter.HeartbeatCount - heartbeatCountOrded > 5)
                    {
                        await Task.Delay(200);
                    }
                    await Task.Delay(3000);

                    await CopterModel.RefreshLoadDevicesAsync(true);
                }
                else
                {
                    LogHelper.MainLog.Debug($"File uploading result: {result}");
                }

                // Maps the transfer result onto the panel result; outcomes other than Succeeded
                // and Canceled count as Failed and leave IsUpdatedSuccessfully as it was.
                switch (result)
                {
                    case FileTransferResult.Succeeded: //upload無發生錯誤
                        {
                            Result = FirmwareUpdateResult.Succeeded;
                            IsUpdatedSuccessfully = true;
                            Percent = 100;
                            break;
                        }
                    case FileTransferResult.Canceled:
                        {
                            Result = FirmwareUpdateResult.UpdateCancel;
                            IsUpdatedSuccessfully = false;
                            break;
                        }
                    default:
                        {
                            Result = FirmwareUpdateResult.Failed;
                            break;
                        }
                }
            }

            // Every path, including the one for a copter that is not an EHCopter, ends on tab 4
            // and clears the reentry guard.
            SelectedTabIndex = 4;
            IsProcessing = false;
            eHCopter = null;
        }

        /// <summary>
        /// Removes the file at _filename; SendFirmware calls it only for a temporary pack, and
        /// delete errors are swallowed.
        /// </summary>
        void DeleteTempFile()
        {
            if (!String.IsNullOrEmpty(_filename) && File.Exists(_filename))
            {
                try
                {
                    File.Delete(_filename);//原程序有备份bin文件，传完后，删除临时bin文件
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// State for a step-based progress dialog with a close button; each setter raises
    /// PropertyChanged through the MvvmLight Set call without broadcasting a message.
    /// </summary>
    public class ProgressReportViewModel : ViewModelBase
    {
        private float _Step;
        private string _Text;
        private float _MaxStep;
        private bool _IsEnabledCloseBtn;
        private ICommand _CloseBtnCommand;
        /// <summary>
        /// 加载进度
        /// </summary>
        public float Step
        {
            get => _Step;
            set => base.Set(nameof(Step), ref _Step, value, false);
        }
        /// <summary>
        /// 加载项目最大数量：导入授权信息时为6个阶段
        /// </summary>
        public float MaxStep
        {
            get => _MaxStep;
            set => base.Set(nameof(MaxStep), ref _MaxStep, value, false);
        }
        /// <summary>
        /// 关闭按钮是否可用：当授权激活出现错误时，需要关闭后再次输入
        /// </summary>
        public bool IsEnabledCloseBtn
        {
            get => _IsEnabledCloseBtn;
            set => base.Set(nameof(IsEnabledCloseBtn), ref _IsEnabledCloseBtn, value, false);
        }
        /// <summary>
        /// 进度条显示信息
        /// </summary>
        public string Text
        {
            get => _Text;
            set => base.Set(nameof(Text), ref _Text, value, false);
        }
        /// <summary>
        /// 关闭按键命令
        /// </summary>
        public ICommand CloseBtnCommand
        {
            get
            {
                // Sets the dialog result to false and closes the window that holds the clicked
                // element; nothing happens when no window is found.
                return _CloseBtnCommand ?? (_CloseBtnCommand = new RelayCommand<UIElement>((e) =>
                {
                    var win = Window.GetWindow(e);
                    if (win != null)
                    {
                        win.DialogResult = false;
                        win.Close();
                    }
                }));
            }
        }
        public ProgressReportViewModel()
        {
            // Sets the backing field directly, so no change notification fires for the default of
            // six steps.
            _MaxStep = 6;
        }
    }
}
