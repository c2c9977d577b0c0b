/*
 * Abstract view-model base for an audio speaker panel, holding a play list, bindable button-enable
 * flags, volume, progress and sample-level values, and commands that forward to virtual or
 * abstract methods a derived class supplies. The constructor creates two timers whose Elapsed
 * events go to abstract tick handlers, and registers the play list for cross-thread collection
 * access on the UI context; Dispose undoes both. TryInit seeds the list with one bundled sound
 * file and selects it. Previous and next navigation clamp at the list ends and start playback only
 * while the play button is enabled, turning play and file adding off first.
 */
using GalaSoft.MvvmLight.Command;
using System;
using static PrireRa.Copters.EHCopter;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Helpers;
using System.Linq;
using System.Timers;
using System.Windows.Threading;
using System.Windows.Input;
using System.Threading;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Threading.Tasks;
using System.Windows;
using System.IO;
using System.Windows.Forms;
using Timer = System.Timers.Timer;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Derived classes implement the actual playback, pause, stop, volume, push-to-talk and timer
    /// work; this base only keeps the shared state and the selection logic.
    /// </summary>
    public abstract class SpeakerControlViewModelBase : LoadControlViewModelBase
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread because no
        /// SynchronizingObject is set, so the tick handlers run off the UI thread.
        /// </summary>
        protected readonly Timer _PlayTimer;
        protected readonly Timer _StreamTimer;

        private int _VolumeMin;
        private int _VolumeMax = 100;

        private bool _IsBtnFileOpenEnabled = true;
        private bool _IsGrpBoxMicEnabled;
        private bool _IsGrpBoxExtendEnabled;
        private bool _IsEdtIPAddrEnabled;
        private bool _IsBtnPrevItemEnabled = true;
        private bool _IsBtnNextItemEnabled = true;
        private bool _IsBtnStopEnabled;
        private bool _IsBtnRecordStopEnabled;
        private bool _IsBtnRecordStartEnabled;
        private bool _IsRecoringToFile;
        private bool _IsBtnVolumeIncEnabled;
        private bool _IsBtnVolumeDecEnabled;

        private int _Duration;

        private bool _IsBtnContinueEnabled;
        private bool _IsBtnPauseEnabled;
        /// <summary>
        /// Starts at 80, inside the default range of VolumeMin (0) and VolumeMax (100).
        /// </summary>
        private int _Volume = 80;
        private bool _IsBtnPlayEnabled = true;
        private bool _IsAllowedAddFile = true;
        private bool _IsSoundCardPlaying;

        private PlayItem _SelectedPlayItem;
        private ObservableCollection<PlayItem> _PlayList = new ObservableCollection<PlayItem>();

        private bool _IsStopping;

        private float _PrgBarPlay;
        private float _PrgBarPlayMax;

        protected string _OpenDlgFilter;

        private short _AudioSampleDB;
        private short _MaxSampleDB;
        private short _MinSampleDB;

        private ICommand _ViewLoadedCommand;
        private ICommand _ViewUnloadedCommand;

        private ICommand _PressToSpeakOrNotCommand;
        private ICommand _PrevItemCommand;
        private ICommand _NextItemCommand;
        private ICommand _AddPlayItemCommand;
        private ICommand _PlayCommand;
        private ICommand _PauseCommand;
        private ICommand _ContinueCommand;
        private ICommand _StopCommand;
        private ICommand _VolumeIncCommand;
        private ICommand _VolumeDecCommand;

        public float PrgBarPlayMax { get => _PrgBarPlayMax; set => Set(ref _PrgBarPlayMax, value); }
        public bool IsBtnPlayEnabled { get => _IsBtnPlayEnabled; set => Set(ref _IsBtnPlayEnabled, value); }
        public bool IsBtnPrevItemEnabled { get => _IsBtnPrevItemEnabled; set => Set(ref _IsBtnPrevItemEnabled, value); }
        public bool IsBtnNextItemEnabled { get => _IsBtnNextItemEnabled; set => Set(ref _IsBtnNextItemEnabled, value); }
        public bool IsStopping { get => _IsStopping; set => Set(ref _IsStopping, value); }
        public bool IsSoundCardPlaying { get => _IsSoundCardPlaying; set => Set(ref _IsSoundCardPlaying, value); }
        public int Volume
        {
            get => _Volume;
            set
            {
                // Set returns true only when the stored value actually changes, so assigning the
                // current volume again does not call TakBarVolume_ValueChanged.
                if (Set(ref _Volume, value))
                {
                    TakBarVolume_ValueChanged();
                }
            }
        }
        public bool IsRecoringToFile { get => _IsRecoringToFile; set => Set(ref _IsRecoringToFile, value); }
        /// <summary>
        /// Backed by a field declared further down with the other late-added flags.
        /// </summary>
        public bool IsRecordingRealtime { get => _IsRecordingRealtime; set => Set(ref _IsRecordingRealtime, value); }
        public bool IsBtnStopEnabled { get => _IsBtnStopEnabled; set => Set(ref _IsBtnStopEnabled, value); }
        public int VolumeMax { get => _VolumeMax; set => Set(ref _VolumeMax, value); }
        public int VolumeMin { get => _VolumeMin; set => Set(ref _VolumeMin, value); }
        public bool IsBtnPauseEnabled { get => _IsBtnPauseEnabled; set => Set(ref _IsBtnPauseEnabled, value); }
        public bool IsBtnContinueEnabled { get => _IsBtnContinueEnabled; set => Set(ref _IsBtnContinueEnabled, value); }
        public float PrgBarPlay { get => _PrgBarPlay; set => Set(ref _PrgBarPlay, value); }
        public int Duration { get => _Duration; set => Set(ref _Duration, value); }

        public short MaxSampleDB { get => _MaxSampleDB; set => Set(ref _MaxSampleDB, value); }
        public short MinSampleDB { get => _MinSampleDB; set => Set(ref _MinSampleDB, value); }
        public short AudioSampleDB { get => _AudioSampleDB; set => Set(ref _AudioSampleDB, value); }
        public bool IsBtnVolumeDecEnabled { get => _IsBtnVolumeDecEnabled; set => Set(ref _IsBtnVolumeDecEnabled, value); }
        public bool IsBtnVolumeIncEnabled { get => _IsBtnVolumeIncEnabled; set => Set(ref _IsBtnVolumeIncEnabled, value); }
        public bool IsBtnRecordStopEnabled { get => _IsBtnRecordStopEnabled; set => Set(ref _IsBtnRecordStopEnabled, value); }
        public bool IsBtnRecordStartEnabled { get => _IsBtnRecordStartEnabled; set => Set(ref _IsBtnRecordStartEnabled, value); }
        public bool IsEdtIPAddrEnabled { get => _IsEdtIPAddrEnabled; set => Set(ref _IsEdtIPAddrEnabled, value); }
        public bool IsGrpBoxExtendEnabled { get => _IsGrpBoxExtendEnabled; set => Set(ref _IsGrpBoxExtendEnabled, value); }
        public bool IsGrpBoxMicEnabled { get => _IsGrpBoxMicEnabled; set => Set(ref _IsGrpBoxMicEnabled, value); }
        public bool IsBtnFileOpenEnabled { get => _IsBtnFileOpenEnabled; set => Set(ref _IsBtnFileOpenEnabled, value); }
        public bool IsAllowedAddFile { get => _IsAllowedAddFile; set => Set(ref _IsAllowedAddFile, value); }
        public PlayItem SelectedPlayItem { get => _SelectedPlayItem; set => Set(ref _SelectedPlayItem, value); }
        /// <summary>
        /// Assigning a new collection raises no change notice, and the synchronization set up in
        /// the constructor covers the instance that existed at that time.
        /// </summary>
        public ObservableCollection<PlayItem> PlayList { get => _PlayList; set => _PlayList = value; }



        private int _PercentSendingVoiceFile;

        public int PercentSendingVoiceFile { get => _PercentSendingVoiceFile; set => Set(ref _PercentSendingVoiceFile, value); }

        private bool _IsSendingVoiceFile;

        public bool IsSendingVoiceFile { get => _IsSendingVoiceFile; set => Set(ref _IsSendingVoiceFile, value); }







        private bool _IsSupportedMic = true;
        private bool _IsRepeatAfterUploaded;
        private bool _IsRecordingRealtime;

        /// <summary>
        /// 是否支持Mic
        /// </summary>
        public bool IsSupportedMic { get => _IsSupportedMic; set => Set(ref _IsSupportedMic, value); }


        public bool IsRepeatAfterUploaded { get => _IsRepeatAfterUploaded; set => Set(ref _IsRepeatAfterUploaded, value); }

        /// <summary>
        /// Each command is created on first read and cached in its field, so every later read
        /// returns the same instance.
        /// </summary>
        public ICommand ViewLoadedCommand => _ViewLoadedCommand ?? (_ViewLoadedCommand = new RelayCommand(() => Load()));

        public ICommand ViewUnloadedCommand => _ViewUnloadedCommand ?? (_ViewUnloadedCommand = new RelayCommand(() => Unload()));

        public ICommand PressToSpeakOrNotCommand => _PressToSpeakOrNotCommand ?? (_PressToSpeakOrNotCommand = new RelayCommand<FrameworkElement>(async (e) =>
        {
            // One command serves both press and release; the element's Tag decides, and a null or
            // any Tag other than "Down" counts as released.
            bool bSpeak = e.Tag?.ToString() == "Down";
            LogHelper.MainLog.Debug($"{(bSpeak ? "Pressed":"Released")} speaking button");
            await PressToSpeakOrNotAsync(bSpeak);
        }));
        public ICommand PrevItemCommand => _PrevItemCommand ?? (_PrevItemCommand = new RelayCommand(async () => await PlayPrevItemAsync()));
        public ICommand NextItemCommand => _NextItemCommand ?? (_NextItemCommand = new RelayCommand(async () => await PlayNextItemAsync()));
        public ICommand AddPlayItemCommand => _AddPlayItemCommand ?? (_AddPlayItemCommand = new RelayCommand(() =>
        {
            // The dialog's filter comes from _OpenDlgFilter, which derived classes set to the file
            // types they can play.
            OpenFileDialog saveFileDialog = new OpenFileDialog
            {
                Filter = _OpenDlgFilter
            };
            // Cancelling the dialog adds nothing to the list.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                OpenFileToAddItem(saveFileDialog.FileName);
            }
        }));
        /// <summary>
        /// Passing true asks the derived class to play the selected file rather than another
        /// source.
        /// </summary>
        public ICommand PlayCommand => _PlayCommand ?? (_PlayCommand = new RelayCommand(async () => await PlayAsync(true)));
        public ICommand PauseCommand => _PauseCommand ?? (_PauseCommand = new RelayCommand(() => Pause()));
        public ICommand ContinueCommand => _ContinueCommand ?? (_ContinueCommand = new RelayCommand(() => Continue()));
        public ICommand StopCommand => _StopCommand ?? (_StopCommand = new RelayCommand(() => Stop()));
        public ICommand VolumeIncCommand => _VolumeIncCommand ?? (_VolumeIncCommand = new RelayCommand(() => VolumeInc()));
        public ICommand VolumeDecCommand => _VolumeDecCommand ?? (_VolumeDecCommand = new RelayCommand(() => VolumeDec()));

        public virtual ICommand CancelUploadCommand { get; }




        public SpeakerControlViewModelBase(SynchronizationContext uiContext, LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
            _PlayTimer = new Timer();
            _StreamTimer = new Timer();

            _PlayTimer.Elapsed += PlayTimer_Tick;
            _PlayTimer.Interval = 1000.0; // 1 s
            // The stream timer is left at the Timer default of not enabled, so neither timer runs
            // until a derived class starts it.
            _PlayTimer.Enabled = false;

            _StreamTimer.Interval = 350; // 350 ms
            _StreamTimer.Elapsed += StreamTimer_Tick;

            // Send runs the delegate synchronously on the UI context, and this view-model is the
            // lock object WPF uses when reading PlayList, so code changing the list from other
            // threads should lock on it too.
            _uiContext.Send((e) =>
            {
                BindingOperations.EnableCollectionSynchronization(PlayList, this);
            }, null);
        }


        public async override Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            // The base result is ignored; this override always returns true.
            await base.TryInit(copterModel, token);


            // Each call appends another copy of the bundled item, which is looked up in the
            // Resources folder beside the application.
            PlayList.Add(new PlayItem
            {
                Name = "Nuclear Alarm",
                Filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "9686.mp3")
            });
            // Selects the bundled item only when the list was empty before the call; otherwise the
            // earlier first item stays first.
            SelectedPlayItem = PlayList.FirstOrDefault();

            return true;
        }

        public override void Dispose()
        {
            base.Dispose();

            // Handlers are detached before the timers stop, so derived tick code is no longer
            // called through these subscriptions once disposal runs.
            _PlayTimer.Elapsed -= PlayTimer_Tick;
            _PlayTimer.Stop();

            _StreamTimer.Elapsed -= StreamTimer_Tick;
            _StreamTimer.Stop();

            // Pairs with the EnableCollectionSynchronization call made in the constructor.
            BindingOperations.DisableCollectionSynchronization(PlayList);
        }

        /// <summary>
        /// Called by ViewLoadedCommand; empty here so derived classes override only what they need.
        /// </summary>
        protected virtual void Load()
        {

        }

        /// <summary>
        /// Called by ViewUnloadedCommand; empty by default.
        /// </summary>
        protected virtual void Unload()
        {

        }

        protected async virtual Task PlayNextItemAsync()
        {
            if (PlayList.Any())
            {
                if (SelectedPlayItem is object)
                {
                    // With three items and the last one selected, index becomes 3, which is past
                    // the last position 2, so the selection stays on the last item instead of
                    // wrapping; a selected item that is not in the list gives IndexOf -1, so index
                    // 0 picks the first.
                    int index = PlayList.IndexOf(SelectedPlayItem) + 1;
                    if (index > PlayList.Count - 1)
                    {
                        SelectedPlayItem = PlayList.LastOrDefault();
                    }
                    else
                    {
                        SelectedPlayItem = PlayList[index];
                    }
                }
                else SelectedPlayItem = PlayList.FirstOrDefault();


                // If play is already disabled, for example during playback, only the selection
                // moves and no new playback starts.
                if (IsBtnPlayEnabled)
                {
                    IsBtnPlayEnabled = false;
                    IsAllowedAddFile = false;
                    await PlayAsync(true);
                }
            }
        }

        protected abstract void VolumeInc();

        protected abstract void VolumeDec();

        protected abstract void Continue();

        protected abstract void Stop();

        protected abstract void Pause();
        protected async virtual Task PlayPrevItemAsync()
        {
            if (PlayList.Any())
            {
                if (SelectedPlayItem is object)
                {
                    // With the first item selected, index becomes -1 and the selection stays on
                    // the first item; an item missing from the list gives -2 and also lands on the
                    // first.
                    int index = PlayList.IndexOf(SelectedPlayItem) - 1;
                    if (index < 0)
                    {
                        SelectedPlayItem = PlayList.FirstOrDefault();
                    }
                    else
                    {
                        SelectedPlayItem = PlayList[index];
                    }
                }
                else SelectedPlayItem = PlayList.FirstOrDefault();


                // Play and file adding are disabled before awaiting PlayAsync, so further
                // navigation while playback starts only changes the selection.
                if (IsBtnPlayEnabled)
                {
                    IsBtnPlayEnabled = false;
                    IsAllowedAddFile = false;
                    await PlayAsync(true);
                }
            }
        }

        /// <summary>
        /// No duplicate check is made, so choosing the same file twice adds two entries; Name is
        /// just the file-name part of the path.
        /// </summary>
        protected virtual void OpenFileToAddItem(string fileName)
        {
            PlayList.Add(new PlayItem
            {
                Name = Path.GetFileName(fileName),
                Filename = fileName
            });
        }

        /// <summary>
        /// Receives true on press and false on release, as decided by PressToSpeakOrNotCommand.
        /// </summary>
        protected abstract Task PressToSpeakOrNotAsync(bool bSpeak);
        /// <summary>
        /// Called with true from PlayCommand and from both navigation methods.
        /// </summary>
        protected abstract Task PlayAsync(bool isFile);
        /// <summary>
        /// Raised every second on a thread-pool thread once a derived class enables _PlayTimer.
        /// </summary>
        protected abstract void PlayTimer_Tick(object sender, EventArgs e);
        /// <summary>
        /// Raised every 350 ms on a thread-pool thread while _StreamTimer runs.
        /// </summary>
        protected abstract void StreamTimer_Tick(object sender, EventArgs e);
        /// <summary>
        /// Invoked from the Volume setter only after the stored value has changed.
        /// </summary>
        protected abstract void TakBarVolume_ValueChanged();








    }
}
