/*
 * Drives the log page for one selected copter: it lists the log files stored on the aircraft,
 * downloads chosen ones into an FSLOG folder beside the executable, lists and deletes those local
 * files, and opens them in LogBrowse viewers. A messenger message sets the selected copter, and
 * each drone-side command does nothing unless exactly one model backed by an EHCopter is selected.
 * Background tasks fill the two observable collections under lock(this), which is the same lock
 * object registered with WPF collection synchronization, so bindings and background writers take
 * one lock. Each long-running operation shares a cancellation source with its cancel command, and
 * a cancel reaches only the operation started last.
 */
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MissionPlanner.Log;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Dispose undoes the collection synchronization and the messenger registration made in the
    /// constructor.
    /// </summary>
    public class LogListViewModel : ViewModelBase
    {
        public LogListViewModel()
        {
            // The same folder is written by downloads and read by the local list and by the drone
            // list's downloaded check, so all three depend on this one path.
            FSLOG_SAVE_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FSLOG");
            _DroneLogFileItems = new ObservableCollection<LogFileListItemContext>();
            _DownloadedLogFileItems = new ObservableCollection<LogFileListItemContext>();

            // For modification in background threads.
            BindingOperations.EnableCollectionSynchronization(DroneLogFileItems, this);
            BindingOperations.EnableCollectionSynchronization(DownloadedLogFileItems, this);
            // The handler only records the selected model and does not reload the aircraft list;
            // that waits for RefreshDroneListCommand.
            MessengerInstance.Register<SelectedCopterModelsChangedMvvmMsg>(this, OnSelectedCopterModelsChanged, false);
            string sortPropertyName = nameof(LogFileListItemContext.DateTime);
            // The sort applies to the default view only, so the local list shows newest first by
            // DateTime while the collection itself keeps insertion order.
            ListCollectionView view = CollectionViewSource.GetDefaultView(DownloadedLogFileItems) as ListCollectionView;
            view.SortDescriptions.Add(new SortDescription(sortPropertyName, ListSortDirection.Descending));
        }

        /// <summary>
        /// Keeps a copter only when exactly one model is selected. A null list, an empty list or a
        /// multi-selection clears it, and the refresh, download and cancel commands then do
        /// nothing. A single selected item that is not a CopterModel also becomes null through the
        /// as cast.
        /// </summary>
        private void OnSelectedCopterModelsChanged(SelectedCopterModelsChangedMvvmMsg msg)
        {
            //单选无人机还是多选无人机
            if (msg.SelectedCopterModels != null && msg.SelectedCopterModels.Count == 1)
            {
                CopterModel etyCopter = msg.SelectedCopterModels[0] as CopterModel;
                SelectedCopterEty = etyCopter;
            }
            else
            {
                SelectedCopterEty = null;
            }

        }

        /// <summary>
        /// Unlike the constructor's registrations, nothing here clears the collections or cancels
        /// running operations.
        /// </summary>
        public void Dispose()
        {
            BindingOperations.DisableCollectionSynchronization(DroneLogFileItems);
            BindingOperations.DisableCollectionSynchronization(DownloadedLogFileItems);
            MessengerInstance.Unregister(this);
        }

        #region Properties Bussiness
        /// <summary>
        /// This flag is set from inside the background task in RefreshDroneLogFileItems, not only
        /// from the UI thread.
        /// </summary>
        public bool IsLoadingDroneLogList
        {
            get
            {
                return _isLoadingDroneLogList;
            }

            set
            {
                Set(nameof(IsLoadingDroneLogList), ref _isLoadingDroneLogList, value);
            }
        }

        /// <summary>
        /// Set true when a download batch starts and false from the background task after the batch
        /// ends.
        /// </summary>
        public bool IsLoadingDroneLogItem
        {
            get
            {
                return _isLoadingDroneLogItem;
            }

            set
            {
                Set(nameof(IsLoadingDroneLogItem), ref _isLoadingDroneLogItem, value);
            }
        }
        //鼠标下方的被选中的某架飞行器数据
        public CopterModel SelectedCopterEty
        {
            get
            {
                return _SelectedCopterEty;
            }

            set
            {
                Set(nameof(SelectedCopterEty), ref _SelectedCopterEty, value);
            }
        }
        //鼠标下方被选中的某个飞行器的日志
        private async Task RefreshDroneLogFileItems()
        {
            try
            {
                CopterModel curCopterEty = SelectedCopterEty;
                if (curCopterEty != null && curCopterEty.Copter is EHCopter copter)
                {
                    IsLoadingDroneLogList = true;
                    // A new source is created for each refresh, and CancelRefreshListCommand
                    // cancels whichever was created last.
                    _ctsGettingList = new CancellationTokenSource();

                     await Task.Run(async () =>//获取飞机的日志记录，每个都显示，这个步骤比较慢
                     {
                         try
                         {
                             
                             // Locks on this because it is the lock object given to
                             // EnableCollectionSynchronization; without the lock, a binding could
                             // read the list while it changes.
                             lock (this)
                             {
                                 DroneLogFileItems.Clear();
                             }
                             await copter.GetLogFileInfoList(
                                 _ctsGettingList,
                                 async r =>
                                 {
                                     // Uses the entry's Id, UTC time and size together with the
                                     // save folder. The out filename is stored in the context, so
                                     // a downloaded entry points at its local copy.
                                     bool isDownloaded = LogFileNameHelper.CheckIfDownloaded(
                                         r.Id, r.timeUtc, r.Size,
                                         FSLOG_SAVE_PATH,
                                         out string filename);
                                     lock (this)
                                     {
                                         DroneLogFileItems.Add(new LogFileListItemContext
                                         {
                                             LogFileListItem = r,
                                             IsDownloaded = isDownloaded,
                                             Filename = filename,
                                             IsShowedCheckBox = !isDownloaded, //只有没下载过才显示下载按钮
                                         });
                                     }
                                     // Waits 10 ms after each item, which spreads the collection
                                     // updates out instead of adding them in one burst.
                                     await Task.Delay(10);
                                 }
                                 );
                         }
                         catch (NotSupportedException)
                         {
                         }

                         // Reached after a normal finish or after a NotSupportedException; any
                         // other exception skips this line and falls to the outer catches.
                         IsLoadingDroneLogList = false;
                     });
                }
                else
                {
                    IsLoadingDroneLogList = false;
                }
            }
            catch (TaskCanceledException)
            {
                IsLoadingDroneLogList = false;
            }
            catch (TimeoutException)
            {
                IsLoadingDroneLogList = false;
            }
            
        }

        public ObservableCollection<LogFileListItemContext> DroneLogFileItems
        {
            get
            {
                return _DroneLogFileItems;
            }
        }

        /// <summary>
        /// Rebuilds the local list from the files in the save folder that match the helper's search
        /// filter. The folder is created on first use so GetFiles has a directory to read. Each
        /// entry's LogFileListItem is rebuilt from its filename alone. The lock matches the one
        /// background downloads take when they append to the same collection.
        /// </summary>
        private void RefreshLocalLogFileItems()
        {
            if (!Directory.Exists(FSLOG_SAVE_PATH))
            {
                Directory.CreateDirectory(FSLOG_SAVE_PATH);
            }
            string[] filenames = Directory.GetFiles(FSLOG_SAVE_PATH, LogFileNameHelper.GetSearchFilter());
            lock (this)
            {
                DownloadedLogFileItems.Clear();
                foreach (string filename in filenames)
                {
                    DownloadedLogFileItems.Add(new LogFileListItemContext
                    {
                        Filename = filename,
                        IsDownloaded = true,
                        LogFileListItem = LogFileNameHelper.ConstructLogItemByFileName(filename),
                        IsShowedCheckBox = true
                    });
                }
            }
        }

        /// <summary>
        /// Downloads the given entries one at a time on a background task while a modal progress
        /// window blocks the caller. The copter's data streams are stopped before the first
        /// transfer and restarted after the last, also after a timeout or cancellation. Closing the
        /// window without a result cancels _ctsGettingLogItem. The contexts argument may be a lazy
        /// query, in which case it is enumerated twice: once for MaxStep and once in the loop.
        /// </summary>
        private void DownloadLogItem(IEnumerable<LogFileListItemContext> contexts, PrireRa.Copters.EHCopter copter, Window owner)
        {
            IsLoadingDroneLogItem = true;
            _ctsGettingLogItem = new CancellationTokenSource();
            var progressReportViewModel = new ProgressReportViewModel
            {
                Step = 0,
                MaxStep = contexts.Count()
            };
            var win = new WinProgressReport
            {
                DataContext = progressReportViewModel,
                Owner = owner,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            // Captured here on the UI thread so the background task can close the window through
            // Send. ShowDialog below keeps pumping messages, so the Send can run while the dialog
            // is open.
            var uiContext = SynchronizationContext.Current;
            _ = Task.Run(async () =>
              {

                  int i = 0;
                  try
                  {
                      progressReportViewModel.IsEnabledCloseBtn = true;

                      // Stops the copter's data streams before any transfer; this same call,
                      // followed by GetCopterDataAsync after the loop, brings them back.
                      await copter.StopAllCopterDataAsync();

                      foreach (var context in contexts)
                      {
                          var item = context.LogFileListItem;

                          // Step counts the files already done plus the fraction of the current
                          // one. With i = 1, Offset 512 and Size 2048, Step is 1.25, and with
                          // MaxStep 4 the text reads 31.3% followed by the rate in KB/S. The
                          // handler reads i when the event fires, and i still holds the current
                          // index because it is incremented only after the handler is detached.
                          PropertyChangedEventHandler progressHandler = (s, e) =>
                          {
                              LogFileListItem sender = s as LogFileListItem;
                              progressReportViewModel.Step = i + (float)sender.Offset * 1 / sender.Size;
                              progressReportViewModel.Text = $"{progressReportViewModel.Step / progressReportViewModel.MaxStep:P1} {(float)sender.Bps / 1024:F}KB/S";
                          };
                          item.PropertyChanged += progressHandler;

                          var filename = LogFileNameHelper.ConstructLogFilename(DateTime.Now, item.Id, item.timeUtc);
                          // Returns the saved path. A null or empty string counts as a failed
                          // download, so the entry keeps its checkbox and is not added to the
                          // local list.
                          var log = await copter.GetLogFile(item, FSLOG_SAVE_PATH, filename, false, _ctsGettingLogItem);
                          LogHelper.MainLog.Debug($"Get log file callback filename: {log}");


                          // Detached right after the transfer so that later property changes on
                          // this LogFileListItem no longer drive the progress window.
                          item.PropertyChanged -= progressHandler;
                          if (!string.IsNullOrEmpty(log))
                          {
                              // Updates the drone-side entry in place and hides its download
                              // checkbox. The local list gets a separate context that shares the
                              // same LogFileListItem, and that copy keeps its checkbox for
                              // deletion and multi-open.
                              context.IsDownloaded = true;
                              context.Filename = log;
                              context.IsChecked = false;

                              context.IsShowedCheckBox = false; //下载过的则不显示下载按钮
                              lock (this)
                              {
                                  DownloadedLogFileItems.Add(
                                      new LogFileListItemContext
                                      {
                                          LogFileListItem = context.LogFileListItem,
                                          Filename = context.Filename,
                                          IsDownloaded = context.IsDownloaded,
                                          IsShowedCheckBox = true

                                      });
                              }
                          }

                          i++;
                      }

                      // Only the path where the whole loop finishes closes the window from here,
                      // with DialogResult true, so ShowDialog returns true and no cancel follows.
                      uiContext.Send(e => { win.DialogResult = true; win.Close(); }, null);
                  }
                  catch (TimeoutException)
                  {
                  }
                  catch (TaskCanceledException)
                  {
                  }

                  // Runs after success, timeout and cancellation alike.
                  IsLoadingDroneLogItem = false;

                  await copter.StopAllCopterDataAsync();
                  await copter.GetCopterDataAsync();
              }
            );

            // ShowDialog
            bool? dialogResult = win.ShowDialog();
            // False means the window was closed without a result, for example by its close button;
            // cancelling then stops the transfer in progress.
            if (dialogResult == false)
            {
                // Closed button
                _ctsGettingLogItem?.Cancel();
            }
        }

        public ObservableCollection<LogFileListItemContext> DownloadedLogFileItems
        {
            get
            {
                return _DownloadedLogFileItems;
            }
        }

        /// <summary>
        /// Index 1 is the tab that RefreshLocalListCommand treats as the local-log tab.
        /// </summary>
        public int TabControlSelectedIndex
        {
            get
            {
                return _TabControlSelectedIndex;
            }

            set
            {
                Set(nameof(TabControlSelectedIndex), ref _TabControlSelectedIndex, value);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command is built on the first get and cached in its backing field, so later gets
        /// return the same instance.
        /// </summary>
        public ICommand RefreshDroneListCommand
        {
            get
            {
                return _RefreshDroneListCommand ?? (_RefreshDroneListCommand =
                    new RelayCommand(async () =>
                    {
                        LogHelper.MainLog.Debug($"{nameof(RefreshDroneListCommand)} click");
                        await RefreshDroneLogFileItems();
                    }));

            }
        }


        /// <summary>
        /// Loads the local list only the first time it runs while tab index 1 is selected; later
        /// calls return at once. After that, downloads and deletes keep the list current.
        /// </summary>
        public ICommand RefreshLocalListCommand
        {
            get
            {
                return _RefreshLocalListCommand ?? (_RefreshLocalListCommand =
                    new RelayCommand<FrameworkElement>((e) =>
                    {
                        if (TabControlSelectedIndex == 1 && !_hasLoadedLocalLogList)
                        {
                            _hasLoadedLocalLogList = true;
                            LogHelper.MainLog.Debug($"{nameof(RefreshLocalListCommand)} click");
                            RefreshLocalLogFileItems();
                        }
                    }));
            }
        }

        /// <summary>
        /// Does nothing when no copter is selected. The null-conditional call covers a cancel
        /// before any refresh has started.
        /// </summary>
        public ICommand CancelRefreshListCommand
        {
            get
            {
                return _CancelRefreshListCommand ?? (_CancelRefreshListCommand =
                    new RelayCommand(() =>
                    {
                        LogHelper.MainLog.Debug($"{nameof(CancelRefreshListCommand)} click");
                        if (SelectedCopterEty != null)
                        {
                            _ctsGettingList?.Cancel();
                        }
                    }));
            }
        }
        /// <summary>
        /// Downloads only the row that raised the command, taken from the element's DataContext.
        /// The element's window owns the progress dialog.
        /// </summary>
        public ICommand DownloadTargetLogCommand
        {
            get
            {
                return _DownloadTargetLogCommand ?? (_DownloadTargetLogCommand =
                    new RelayCommand<FrameworkElement>(
                        e =>
                        {
                            LogHelper.MainLog.Debug($"{nameof(DownloadTargetLogCommand)} click");
                            CopterModel curCopterEty = SelectedCopterEty;
                            if (curCopterEty != null && curCopterEty.Copter is PrireRa.Copters.EHCopter copter)
                            {
                                if (e.DataContext is LogFileListItemContext context)
                                {
                                    DownloadLogItem(new LogFileListItemContext[] { context }, copter, Window.GetWindow(e));
                                }
                            }
                        }));
            }
        }

        /// <summary>
        /// Passes a lazy Where query, so DownloadLogItem sees the IsChecked state at the moment it
        /// counts and enumerates the entries.
        /// </summary>
        public ICommand DownloadSelectedLogsCommand
        {
            get
            {
                return _DownloadSelectedLogsCommand ?? (_DownloadSelectedLogsCommand =
                    new RelayCommand<FrameworkElement>(
                       e =>
                       {
                           LogHelper.MainLog.Debug($"{nameof(DownloadSelectedLogsCommand)} click");
                           CopterModel curCopterEty = SelectedCopterEty;
                           if (curCopterEty != null && curCopterEty.Copter is PrireRa.Copters.EHCopter copter)
                           {
                               DownloadLogItem(DroneLogFileItems.Where(x => x.IsChecked), copter, Window.GetWindow(e));
                           }
                       }));
            }
        }

        /// <summary>
        /// Cancels the current download token, the same one that closing the progress window
        /// cancels.
        /// </summary>
        public ICommand CancelSelectedLogCommand
        {
            get
            {
                return _CancelSelectedLogCommand ?? (_CancelSelectedLogCommand =
                    new RelayCommand<FrameworkElement>(
                        e =>
                        {
                            LogHelper.MainLog.Debug($"{nameof(CancelSelectedLogCommand)} click");
                            if (SelectedCopterEty != null)
                            {
                                _ctsGettingLogItem?.Cancel();
                            }
                        }));
            }
        }
        //在列表右侧点击打开飞行日志，可以查看飞行数据
        public ICommand OpenAnalyzingWinCommand
        {
            get
            {
                return _OpenAnalyzingWinCommand ?? (_OpenAnalyzingWinCommand =
                    new RelayCommand<FrameworkElement>(
                                            e =>
                                            {
                                                LogHelper.MainLog.Debug($"{nameof(OpenAnalyzingWinCommand)} click");

                                                // Only downloaded entries open, because Filename
                                                // then holds the local path. ShowDialog blocks until
                                                // the viewer closes.
                                                if (e.DataContext is LogFileListItemContext context && context.IsDownloaded)
                                                {

                                                    var win = CreateLogBrowseWin(context.Filename);
                                                    win.ShowDialog();
                                                }
                                            }));
            }
        }
        //多文件回放,选中多个文件，全部都显示在界面上
        public ICommand OpenMultiAnalyzingWinCommand
        {
            get
            {
                return _OpenMultiAnalyzingWinCommand ?? (_OpenMultiAnalyzingWinCommand =
                    new RelayCommand<FrameworkElement>(
                                            e =>
                                            {
                                                LogHelper.MainLog.Debug($"{nameof(OpenMultiAnalyzingWinCommand)} click");
                                                var cnt = DownloadedLogFileItems.Count(x => x.IsChecked);
                                                if (cnt > 1)
                                                {
                                                    ShowMDIWin(DownloadedLogFileItems);
                                                }
                                                else if (cnt == 1)
                                                {
                                                    var item = DownloadedLogFileItems.FirstOrDefault(x => x.IsChecked);
                                                    var win = CreateLogBrowseWin(item.Filename);
                                                    win.ShowDialog();
                                                }
                                            }));
            }
        }

        /// <summary>
        /// Asks for confirmation with a localized message before removing the file and its list
        /// entry.
        /// </summary>
        public ICommand DeleteTargetLocalLogCommand
        {
            get
            {
                return _DeleteTargetLocalLogCommand ?? (_DeleteTargetLocalLogCommand =
                    new RelayCommand<FrameworkElement>(
                        e =>
                        {
                            LogHelper.MainLog.Debug($"{nameof(DeleteTargetLocalLogCommand)} click");
                            if (e.DataContext is LogFileListItemContext context && context.IsDownloaded)
                            {
                                var result = PrireRaMessageBox.Show(App.LangMgr.GetResource("CR_LogContent_DeleteLog"), string.Empty, PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question, Window.GetWindow(e));
                                if (result == MessageBoxResult.Yes)
                                {
                                    DeleteLocalLogItem(context);
                                }
                            }
                        }));
            }
        }

        public ICommand DeleteSelectedLocalLogCommand
        {
            get
            {
                return _DeleteSelectedLocalLogCommand ?? (_DeleteSelectedLocalLogCommand =
                    new RelayCommand<FrameworkElement>(
                        e =>
                        {
                            LogHelper.MainLog.Debug($"{nameof(DeleteSelectedLocalLogCommand)} click");
                            var result = PrireRaMessageBox.Show(App.LangMgr.GetResource("CR_LogContent_DeleteLog"), string.Empty, PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question, Window.GetWindow(e));
                            if (result == MessageBoxResult.Yes)
                            {
                                // Snapshots the checked items with ToList because
                                // DeleteLocalLogItem removes each one from DownloadedLogFileItems,
                                // and removing items during a live enumeration of that collection
                                // would throw.
                                var removedContexts = DownloadedLogFileItems.Where(x => x.IsChecked).ToList();
                                foreach (var context in removedContexts)
                                {
                                    DeleteLocalLogItem(context);
                                }
                            }
                        }));
            }
        }

        /// <summary>
        /// Opens .fslog files from any folder without adding them to either list. The split is the
        /// same as in the multi-open command: several files go to the MDI container with the file
        /// name array as the Tag, and one file opens a single viewer.
        /// </summary>
        public ICommand OpenLogFileCommand
        {
            get
            {
                return _OpenLogFileCommand ?? (_OpenLogFileCommand =
                    new RelayCommand<FrameworkElement>(
                        e =>
                        {
                            LogHelper.MainLog.Debug($"{nameof(OpenLogFileCommand)} click");
                            var fd = new System.Windows.Forms.OpenFileDialog
                            {
                                Filter = "Fslog Files(*.fslog)|*.fslog|All Files(*.*)|*.*",
                                Multiselect = true
                            };
                            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                var cnt = fd.FileNames.Count();
                                if (cnt > 1)
                                {
                                    ShowMDIWin(fd.FileNames);
                                }
                                else if (cnt == 1)
                                {
                                    var win = CreateLogBrowseWin(fd.FileNames[0]);
                                    win.ShowDialog();
                                }
                            }
                        }));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Deletes the file, drops the context from the local list, and finds the matching drone
        /// entry by Id, Size and timeUtc so its download checkbox appears again. It changes the
        /// collection without lock(this), and the commands that call it run on the UI thread.
        /// </summary>
        private void DeleteLocalLogItem(LogFileListItemContext context)
        {
            File.Delete(context.Filename);
            DownloadedLogFileItems.Remove(context);
            context.IsDownloaded = false;

            var srcContext = DroneLogFileItems.FirstOrDefault(
                x => x.LogFileListItem.Id == context.LogFileListItem.Id
                    && x.LogFileListItem.Size == context.LogFileListItem.Size
                    && x.LogFileListItem.timeUtc == context.LogFileListItem.timeUtc);
            if (srcContext != null)
            {
                srcContext.IsDownloaded = false;
                srcContext.IsShowedCheckBox = true; //删除后显示下载按钮
            }
        }

        /// <summary>
        /// Builds a LogBrowse viewer styled with the app's dark status-bar brushes, converted to
        /// System.Drawing colors. The background and the control background use the same resource
        /// key.
        /// </summary>
        private LogBrowse CreateLogBrowseWin(string filename)
        {
            return new LogBrowse
            {
                LogFilename = filename,
                BGColor = SolidColorBrushToSystemDrawingColor.ToWinFromColor(GetResourceAsSolidColorBrush("EHThemeDarkStatusBarBackground")),
                TextColor = SolidColorBrushToSystemDrawingColor.ToWinFromColor(GetResourceAsSolidColorBrush("EHThemeDarkStatusBarForeground")),
                ControlBGColor = SolidColorBrushToSystemDrawingColor.ToWinFromColor(GetResourceAsSolidColorBrush("EHThemeDarkStatusBarBackground"))
            };
        }

        /// <summary>
        /// FindResource throws when the key is missing, and the as cast yields null when the
        /// resource is not a SolidColorBrush.
        /// </summary>
        private SolidColorBrush GetResourceAsSolidColorBrush(string key)
        {
            return Application.Current.FindResource(key) as SolidColorBrush;
        }

        /// <summary>
        /// Hosts several LogBrowse viewers in a maximized WinForms MDI container shown modally. The
        /// children are created in the Shown handler, after the maximized container is displayed,
        /// so ClientSize is available for tiling. Once ShowDialog returns, the handlers are
        /// detached and the icon stream is disposed.
        /// </summary>
        private void ShowMDIWin(object contextForTag)
        {   //这里hack了下, 每次add child form 都需要  设置BorderStyle 覆盖res则哪都对了
            var ss = Application.GetResourceStream(new Uri("pack://application:,,,/App_Themes/Main.ico")).Stream;
            System.Windows.Forms.Form f = new System.Windows.Forms.Form() //https://social.msdn.microsoft.com/Forums/zh-CN/ae5aa430-bc61-480c-861d-c12f66e551c5/form-multiple-document-interfacemdi-?forum=winform
            {
                IsMdiContainer = true,//https://docs.microsoft.com/zh-cn/dotnet/desktop/winforms/controls/multiple-document-interface-mdi-forms-overview
                Text = "Fslong File Analysis",
                Tag = contextForTag,
                WindowState = System.Windows.Forms.FormWindowState.Maximized,
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle,
                Icon = new Icon(ss),
            };

            f.Shown += WinFromContainer_Shown;
            f.FormClosing += WinFromContainer_FormClosing;
            // No i18n       
            f.ShowDialog();
            f.Shown -= WinFromContainer_Shown;
            f.FormClosing -= WinFromContainer_FormClosing;
            ss.Dispose();
        }

        /// <summary>
        /// Closes every MDI child before the container itself closes.
        /// </summary>
        private void WinFromContainer_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            foreach (System.Windows.Forms.Form form in (sender as System.Windows.Forms.Form).MdiChildren)
            {
                form.Close();
            }
        }

        /// <summary>
        /// Builds the file list from the Tag. The downloaded collection means the checked local
        /// logs, a string array is used as it is, and anything else opens nothing. Each child gets
        /// one tile from CalWinsRect, placed manually, with no control box and a fixed single
        /// border.
        /// </summary>
        private void WinFromContainer_Shown(object sender, EventArgs e)
        {
            var containerWin = sender as System.Windows.Forms.Form;

            string[] filenames;
            // Compares exact runtime types, so only an instance of exactly the collection's type
            // matches, not a derived type.
            if (containerWin.Tag.GetType() == DownloadedLogFileItems.GetType())
            {
                filenames = DownloadedLogFileItems.Where(item => item.IsChecked).Select(item => item.Filename).ToArray();
            }
            else if (containerWin.Tag is string[])
            {
                filenames = containerWin.Tag as string[];
            }
            else
            {
                return;
            }
            var rects = CalWinsRect(containerWin, filenames.Count());

            int i = 0;
            foreach (var filename in filenames)
            {
                var win = CreateLogBrowseWin(filename);
                win.MdiParent = sender as System.Windows.Forms.Form;
                win.Left = (int)rects[i].Left;
                win.Top = (int)rects[i].Top;
                win.Width = (int)rects[i].Width;
                win.Height = (int)rects[i].Height;
                win.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                win.ControlBox = false;
                win.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
                win.Show();
                i++;
            }
        }

        /// <summary>
        /// Tiles winCount windows in a near-square grid. winOneRow, the square root rounded to the
        /// nearest integer, is the number of tiles across, and winOneCol is winCount divided by it,
        /// rounded up, giving the tiles down. For winCount 5, winOneRow is 2, and 5 / 2 is 2 with
        /// remainder 1, so winOneCol is 3. The loops emit 6 rects, each column top to bottom and
        /// then the next column, and the caller uses the first 5.
        /// </summary>
        public System.Collections.Generic.List<Rect> CalWinsRect(System.Windows.Forms.Form parent, int winCount)
        {
            System.Collections.Generic.List<Rect> rects = new System.Collections.Generic.List<Rect>(winCount);

            System.Drawing.Size contSize = parent.ClientSize;
            int winOneRow = (int)Math.Round(Math.Sqrt(winCount), 0);
            int winOneCol = winCount / winOneRow;
            if (winCount % winOneRow != 0)
            {
                winOneCol += 1;
            }
            // Five pixels of the client area are held back before dividing, so the tiles span
            // slightly less than the full width and height.
            int winWidth = (contSize.Width - 5) / winOneRow;
            int winHeight = (contSize.Height - 5) / winOneCol;

            for (int winX = 0; winX < winOneRow; winX++)
            {
                for (int winY = 0; winY < winOneCol; winY++)
                {
                    Rect rect = new Rect
                    {
                        X = winX * winWidth,
                        Y = winY * winHeight,
                        Width = winWidth,
                        Height = winHeight
                    };

                    rects.Add(rect);
                }
            }

            return rects;
        }
        #endregion

        #region Data
        /// <summary>
        /// Replaced on each refresh and cancelled by CancelRefreshListCommand.
        /// </summary>
        private CancellationTokenSource _ctsGettingList;
        /// <summary>
        /// Replaced for each download batch and cancelled either by CancelSelectedLogCommand or by
        /// closing the progress window.
        /// </summary>
        private CancellationTokenSource _ctsGettingLogItem;

        private bool _isLoadingDroneLogList; //正在刷新日志标志.控制加载动画显示
        private bool _isLoadingDroneLogItem; //正在下载日志标志

        /// <summary>
        /// Set by the first load of the local list and never reset in this class.
        /// </summary>
        private bool _hasLoadedLocalLogList = false;

        private CopterModel _SelectedCopterEty;

        private int _TabControlSelectedIndex;
        /// <summary>
        /// Assigned once, in the constructor.
        /// </summary>
        private readonly string FSLOG_SAVE_PATH;

        private readonly ObservableCollection<LogFileListItemContext> _DroneLogFileItems; //飞行器日志列表
        private readonly ObservableCollection<LogFileListItemContext> _DownloadedLogFileItems; //本地日志列表

        private ICommand _RefreshDroneListCommand;
        private ICommand _RefreshLocalListCommand;

        private ICommand _CancelRefreshListCommand;

        private ICommand _DownloadTargetLogCommand;//下载单个日志，日志右侧界面
        private ICommand _DownloadSelectedLogsCommand;//下载多个日志

        private ICommand _CancelSelectedLogCommand;

        private ICommand _OpenAnalyzingWinCommand;//打开日志查看
        private ICommand _OpenMultiAnalyzingWinCommand;

        private ICommand _DeleteTargetLocalLogCommand; //删除单个日志，日志右侧界面
        private ICommand _DeleteSelectedLocalLogCommand; //删除多个日志

        private ICommand _OpenLogFileCommand;//打开本地日志文件
        #endregion
    }
}
