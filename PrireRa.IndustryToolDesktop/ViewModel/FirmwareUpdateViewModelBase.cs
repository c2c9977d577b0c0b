/*
 * Shared state and commands for a firmware-update dialog laid out as tabs, one per step. Derived
 * classes supply the step commands. This base tracks the selected tab, the processing and result
 * flags, and the progress percent. Background work reports progress through _progress, which
 * updates Percent. Cancelling trips _cancelTokenSource, stops any file transfer to the copter and
 * closes the window. Culture-change messages arrive through the MvvmLight messenger, so Dispose
 * must be called to unregister this instance.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.UserToolkit.Lib;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
  public abstract class FirmwareUpdateViewModelBase : ViewModelBase
  {
    /// <summary>
    /// Tab order of the dialog. QuitUpdatingCommand compares SelectedTabIndex against the literal
    /// values 0, 1, 2 and 4, so renumbering these requires changing it too.
    /// </summary>
    protected const int TAB_INDEX_UDPATE_BOOTLOADER = 0;
    protected const int TAB_INDEX_SELECT_FIRMWARE_FILE = 1;
    protected const int TAB_INDEX_UPDATING_FILE = 2;
    protected const int TAB_INDEX_RESTART_DRONE = 3;
    protected const int TAB_INDEX_SHOW_RESULT = 4;

    private int _SelectedTabIndex;
    private bool _IsUpdatedSuccessfully;
    private bool _IsBootloaderUpdating;

    protected Window winParent;

    public abstract ICommand ViewLoadedCommand { get; }
    public abstract ICommand ViewUnloadedCommand { get; }
    public abstract ICommand OpenFileDialogCommand { get; }
    public abstract ICommand UpdateFirmwareCommand { get; }
    public abstract ICommand ReUpdateFirmwareCommand { get; }
    public abstract ICommand StartBLUpdatingCommand { get; }
    public abstract ICommand CancelBLUpdatingCommand { get; }

    public CopterModel CopterModel { protected get; set; }

    public bool IsProcessing
    {
      get => _IsProcessing;

      set => Set(nameof(IsProcessing), ref _IsProcessing, value);
    }

    public bool IsSelectedTheFile
    {
      get => _IsSelectedTheFile;

      set => Set(nameof(IsSelectedTheFile), ref _IsSelectedTheFile, value);
    }

    private bool _IsSelectedTheFile;

    public int Percent
    {
      get => _Percent;

      set => Set(nameof(Percent), ref _Percent, value);
    }

    private bool _IsProcessing;
    private int _Percent;

    public FirmwareUpdateStateFlag Status
    {
      get => _Status;

      set => Set(nameof(Status), ref _Status, value);
    }

    public FirmwareUpdateResult Result
    {
      get => _Result;

      set => Set(nameof(Result), ref _Result, value);
    }

    public string LocalCulture
    {
      get => _LocalCulture;

      set => Set(nameof(LocalCulture), ref _LocalCulture, value);
    }

    public string FirmwareFilename
    {
      get => _FirmwareFilename;

      set => Set(nameof(FirmwareFilename), ref _FirmwareFilename, value);
    }

    public int SelectedTabIndex
    {
      get => _SelectedTabIndex;

      set => Set(nameof(SelectedTabIndex), ref _SelectedTabIndex, value);
    }

    private FirmwareUpdateStateFlag _Status;
    private FirmwareUpdateResult _Result;
    private string _LocalCulture;
    private string _FirmwareFilename;

    public bool IsBootloaderUpdating
    {
      get => _IsBootloaderUpdating;

      set => Set(nameof(IsBootloaderUpdating), ref _IsBootloaderUpdating, value);
    }

    public bool IsUpdatedSuccessfully
    {
      get => _IsUpdatedSuccessfully;

      set => Set(nameof(IsUpdatedSuccessfully), ref _IsUpdatedSuccessfully, value);
    }

    /// <summary>
    /// Built once on first access. The steps run in a set order: signal cancellation to the running
    /// work, stop an in-flight file transfer if the copter is an EHCopter, clear IsProcessing, then
    /// close the window. A null element does nothing. CopterModel must be set before this runs.
    /// </summary>
    public virtual ICommand CancelFirmwareCommand
    {
      get => _CancelFirmwareCommand ?? (_CancelFirmwareCommand = new RelayCommand<UIElement>(
               e =>
               {
                 if (e != null)
                 {
                   _cancelTokenSource?.Cancel();
                   //Cancel file send to flying copter
                   (CopterModel.Copter as EHCopter)?.CancelFileSending();
                   IsProcessing = false;
                   Window.GetWindow(e)?.Close();
                 }
               }, false));
    }

    public virtual ICommand QuitUpdatingCommand
    {
      get => _QuitUpdatingCommand ?? (_QuitUpdatingCommand = new RelayCommand<UIElement>(
               e =>
               {
                 if (e != null)
                 {
                   // On the updating tab the user must confirm with Yes. The close then goes
                   // through CancelFirmwareCommand so the transfer is stopped first. Answering No
                   // keeps the dialog open.
                   if (SelectedTabIndex == 2)
                   {
                     if (PrireRaMessageBox.Show(App.LangMgr.GetResource("LIDTXT_QuitUpdating"), string.Empty, PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question) == MessageBoxResult.Yes)
                     {
                       CancelFirmwareCommand?.Execute(e);
                       return;
                     }
                   }
                   else if (SelectedTabIndex == 1 || SelectedTabIndex == 0 || SelectedTabIndex == 4)
                   {
                     Window.GetWindow(e)?.Close();
                   }
                 }
               }, false));
    }

    /// <summary>
    /// Closes the window that hosts the given element. A null element does nothing.
    /// </summary>
    public virtual ICommand OKCommand
    {
      get => _OKCommand ?? (_OKCommand = new RelayCommand<UIElement>(
               e =>
               {
                 if (e != null)
                 {
                   Window.GetWindow(e)?.Close();
                 }
               }
               ));
    }

    protected ICommand _CancelFirmwareCommand;
    protected ICommand _QuitUpdatingCommand;
    protected ICommand _OKCommand;

    protected CancellationTokenSource _cancelTokenSource;

    /// <summary>
    /// Captured from SynchronizationContext.Current when the object is built, so the constructor
    /// must run on the UI thread. Otherwise this is null and RunOnUIThread throws.
    /// </summary>
    private readonly SynchronizationContext _uiContext;
    protected readonly Progress<ProgressReport> _progress;

    public FirmwareUpdateViewModelBase()
    {
      // Progress<T> raises ProgressChanged on the context current at its creation. Reports from
      // background work therefore update Percent on the UI thread.
      _progress = new Progress<ProgressReport>();
      _progress.ProgressChanged += Progress_ProgressChanged;
      _uiContext = SynchronizationContext.Current;
      Messenger.Default.Register<LocalCultureChangedMvvmMsg>(this, OnLocalCultureChanged);
    }

    /// <summary>
    /// Undoes both subscriptions made in the constructor. Without it the messenger keeps delivering
    /// culture changes to this instance.
    /// </summary>
    public virtual void Dispose()
    {
      Messenger.Default.Unregister(this);
      _progress.ProgressChanged -= Progress_ProgressChanged;
    }

    /// <summary>
    /// Post queues the action and returns immediately. Send blocks the caller until the UI thread
    /// has run it.
    /// </summary>
    protected void RunOnUIThread(Action action, bool isAsyncInvoke = false)
    {
      if (isAsyncInvoke)
      {
        _uiContext.Post(e => action(), null);
      }
      else
      {
        _uiContext.Send(e => action(), null);
      }
    }

    private void OnLocalCultureChanged(LocalCultureChangedMvvmMsg e)
    {
      // Updates the bound LocalCulture from the broadcast message, using its CultrueName value.
      LocalCulture = e.CultrueName;
    }

    private void Progress_ProgressChanged(object sender, ProgressReport e)
    {
      // Copies the reported value straight into Percent, which notifies the bound view.
      Percent = e.CurrentPercent;
    }
  }
}
