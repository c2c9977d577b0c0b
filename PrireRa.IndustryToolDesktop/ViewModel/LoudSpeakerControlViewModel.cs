/*
 * Drives a networked loudspeaker by filling one native play-parameter block and passing it to
 * LCAudioThrDll, which plays a file, a sound card, a memory buffer or a fed stream by unicast,
 * multicast or broadcast. Play requests go from PlayAsync to Play, which runs InitParam to copy
 * the settings into the native block and then starts a native thread whose id gates every later
 * control call. The native side reports completion, pause, continue and audio level as window
 * messages to a hidden Form2, and WinMsg_WndProcInvoked turns them back into button state. Load
 * must run before any playback so that the window handle exists; Unload stops activity and frees
 * the native block.
 */
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using static PrireRa.Copters.EHCopter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class LoudSpeakerControlViewModel : SpeakerControlViewModelBase,
        ICompassInterferencedDevice
    {
        /// <summary>
        /// Id returned by Lc_Play. A value above zero means a native play thread is live, and most
        /// control methods do nothing otherwise. It goes back to 0 only in the completion-message
        /// handler, which is what the wait loop in PlayAsync watches for.
        /// </summary>
        private int _PlayTreadId;

        /// <summary>
        /// Hidden window whose handle is given to the native library so that it can post its status
        /// messages. It is created once in Load and closed in Dispose.
        /// </summary>
        private LoudSpeakerControlViewModel.Form2 _winMsg;

        /// <summary>
        /// Handle of _winMsg, captured in Load and written into the native block by InitParam.
        /// </summary>
        private IntPtr _hWnd;

        /// <summary>
        /// Native parameter block from Lc_Play_GetMem, shared by every native call in this class.
        /// The pointer never changes, and the block is released only in Unload when Lc_Wait returns
        /// 0.
        /// </summary>
        private readonly unsafe _PlayParam* _IntptrPlayParam;

        /// <summary>
        /// Whole-file copy and read position for stream playback. InitParam fills it and
        /// StreamTimer_Tick consumes it in chunks.
        /// </summary>
        private LoudSpeakerControlViewModel.StreamInfo _PlayStreamInfo;

        /// <summary>
        /// Pins the buffer-mode file bytes so that their address stays valid while the native side
        /// reads them. It is only meaningful while _IsAllocatedMem is true.
        /// </summary>
        private GCHandle _BufferHandle;

        /// <summary>
        /// Tracks whether _BufferHandle holds a pinned array, so that it is freed exactly once,
        /// either before a new buffer is pinned or when playback completes.
        /// </summary>
        private bool _IsAllocatedMem;

        /// <summary>
        /// Counts stream ticks that had no data left to send. It is reset only when those ticks end
        /// up stopping playback.
        /// </summary>
        private int _DelayNum;

        /// <summary>
        /// Name of the cast mode used in status text, set on each InitParam.
        /// </summary>
        private string _ModeStr;

        private int _Priority;

        private string _ExtendIP;

        private string _Text;

        private int _BassRatio;

        private int _TrebleRatio;

        private int _Bass;

        private int _Bass_En;

        private int _Treble;

        private int _Treble_En;

        private bool _IsDisabledSample;

        private LCAudioConst.AudioSource _SelectedAudioSource;

        private LCAudioConst.CommuncationMode _SelectedPlayMode;

        private bool _IsBtnUnicastAddOrDelEnabled;

        private string _MulticastIP;

        private string _RecordFilename;

        private string _TargetIPTitle;

        private bool _IsTxtBoxMulticastIPEnabled;

        /// <summary>
        /// Cancels the 500 ms polling in PlayAsync, so that a released push-to-talk does not start
        /// playback after the previous stop finishes.
        /// </summary>
        private CancellationTokenSource _ctsWaitingStopped;

        /// <summary>
        /// The single in-flight play request. While it runs, further PlayAsync calls await it
        /// instead of starting another one.
        /// </summary>
        private Task _taskForPlay;

        private ICommand _IPAddrTextBoxLoadedCommand;

        private ICommand _UnicastAddIPCommand;

        private ICommand _UnicastDelIPCommand;

        public TextBox EdtIPAddr { get; set; }

        public bool IsTxtBoxMulticastIPEnabled
        {
            get
            {
                return this._IsTxtBoxMulticastIPEnabled;
            }
            set
            {
                base.Set<bool>("IsTxtBoxMulticastIPEnabled", ref this._IsTxtBoxMulticastIPEnabled, value, false);
            }
        }

        public string TargetIpTitle
        {
            get
            {
                return this._TargetIPTitle;
            }
            set
            {
                base.Set<string>("TargetIpTitle", ref this._TargetIPTitle, value, false);
            }
        }

        public string RecordFilename
        {
            get
            {
                return this._RecordFilename;
            }
            set
            {
                base.Set<string>("RecordFilename", ref this._RecordFilename, value, false);
            }
        }

        public string ExtendIP
        {
            get
            {
                return this._ExtendIP;
            }
            set
            {
                base.Set<string>("ExtendIP", ref this._ExtendIP, value, false);
            }
        }

        public string MulticastIP
        {
            get
            {
                return this._MulticastIP;
            }
            set
            {
                base.Set<string>("MulticastIP", ref this._MulticastIP, value, false);
            }
        }

        public bool IsBtnUnicastAddOrDelEnabled
        {
            get
            {
                return this._IsBtnUnicastAddOrDelEnabled;
            }
            set
            {
                base.Set<bool>("IsBtnUnicastAddOrDelEnabled", ref this._IsBtnUnicastAddOrDelEnabled, value, false);
            }
        }

        public LCAudioConst.CommuncationMode SelectedPlayMode
        {
            get
            {
                return this._SelectedPlayMode;
            }
            set
            {
                // Re-applies the mode-dependent UI state only when the stored value actually
                // changes.
                if (base.Set<LCAudioConst.CommuncationMode>("SelectedPlayMode", ref this._SelectedPlayMode, value, false))
                {
                    this.CmbPlayMode_SelectedIndexChanged();
                }
            }
        }

        public LCAudioConst.AudioSource SelectedAudioSource
        {
            get
            {
                return this._SelectedAudioSource;
            }
            set
            {
                // Runs the audio-source change logic only on a real change, which may stop current
                // playback or recording.
                if (base.Set<LCAudioConst.AudioSource>("SelectedAudioSource", ref this._SelectedAudioSource, value, false))
                {
                    this.CmbAudioSource_SelectedIndexChanged();
                }
            }
        }

        public string IPAddr { get; set; }

        public int Priority
        {
            get
            {
                return this._Priority;
            }
            set
            {
                base.Set<int>("Priority", ref this._Priority, value, false);
            }
        }

        public int Treble_En
        {
            get
            {
                return this._Treble_En;
            }
            set
            {
                base.Set<int>("Treble_En", ref this._Treble_En, value, false);
            }
        }

        public int Treble
        {
            get
            {
                return this._Treble;
            }
            set
            {
                base.Set<int>("Treble", ref this._Treble, value, false);
            }
        }

        public int Bass_En
        {
            get
            {
                return this._Bass_En;
            }
            set
            {
                base.Set<int>("Bass_En", ref this._Bass_En, value, false);
            }
        }

        public bool IsDisabledSample
        {
            get
            {
                return this._IsDisabledSample;
            }
            set
            {
                // A change is pushed straight into the native block's OptionByte, so it takes
                // effect even during playback, not only at the next InitParam.
                if (base.Set<bool>("IsDisabledSample", ref this._IsDisabledSample, value, false))
                {
                    this.Miccheck_CheckedChanged();
                }
            }
        }

        public int Bass
        {
            get
            {
                return this._Bass;
            }
            set
            {
                base.Set<int>("Bass", ref this._Bass, value, false);
            }
        }

        public int TrebleRatio
        {
            get
            {
                return this._TrebleRatio;
            }
            set
            {
                base.Set<int>("TrebleRatio", ref this._TrebleRatio, value, false);
            }
        }

        public int BassRatio
        {
            get
            {
                return this._BassRatio;
            }
            set
            {
                base.Set<int>("BassRatio", ref this._BassRatio, value, false);
            }
        }

        public string Text
        {
            get
            {
                return this._Text;
            }
            set
            {
                base.Set<string>("Text", ref this._Text, value, false);
            }
        }

        public ObservableCollection<string> Infos { get; }

        public List<LCAudioConst.CommuncationMode> PlayModes { get; }

        public List<LCAudioConst.AudioSource> AudioSources { get; }

        public ICommand IPAddrTextBoxLoadedCommand
        {
            get
            {
                // Receives the target-IP TextBox from the view once it has loaded, so that a
                // play-mode change can move focus to it.
                return this._IPAddrTextBoxLoadedCommand ?? (this._IPAddrTextBoxLoadedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<TextBox>(delegate (TextBox e)
                {
                    this.EdtIPAddr = e;
                }, false));
            }
        }

        public ICommand UnicastAddIPCommand
        {
            get
            {
                return this._UnicastAddIPCommand ?? (this._UnicastAddIPCommand = new GalaSoft.MvvmLight.Command.RelayCommand(delegate ()
                {
                    this.UnicastAdd();
                }, false));
            }
        }

        public ICommand UnicastDelIPCommand
        {
            get
            {
                return this._UnicastDelIPCommand ?? (this._UnicastDelIPCommand = new GalaSoft.MvvmLight.Command.RelayCommand(delegate ()
                {
                    this.UnicastDel();
                }, false));
            }
        }

        /// <summary>
        /// The native block must be allocated before SelectedAudioSource and SelectedPlayMode are
        /// assigned, because their change handlers read and write it. Those handlers also touch the
        /// base class timers, so base construction must have created them. AudioBuf is zeroed so
        /// that no stale pointer reaches the native side before a buffer is pinned.
        /// </summary>
        public unsafe LoudSpeakerControlViewModel(SynchronizationContext uiContext, LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
            this._ModeStr = string.Empty;
            this._Priority = 10;
            this._Bass = 100;
            this._Bass_En = 128;
            this._Treble = 100;
            this._Treble_En = 128;
            this._TargetIPTitle = "目标IP地址";
            this.IPAddr = "234.0.0.95";
            this.Infos = new ObservableCollection<string>();
            this.PlayModes = new List<LCAudioConst.CommuncationMode>
            {
                LCAudioConst.CommuncationMode.cUnicast,
                LCAudioConst.CommuncationMode.cMulticast,
                LCAudioConst.CommuncationMode.cBroadcast
            };
            this.AudioSources = new List<LCAudioConst.AudioSource>
            {
                LCAudioConst.AudioSource.SCR_TYPE_FILE,
                LCAudioConst.AudioSource.SCR_TYPE_AUDIOCARD,
                LCAudioConst.AudioSource.SCR_TYPE_BUFFER,
                LCAudioConst.AudioSource.SCR_TYPE_STREAM
            };
            // Host-part number passed to TryGetDevicePreIP in TryInit to derive the speaker's own
            // address.
            this._ipLastNum = 12;
            this._IntptrPlayParam = LCAudioThrDll.Lc_Play_GetMem();
            this._IntptrPlayParam->AudioBuf = IntPtr.Zero;
            this._PlayStreamInfo = default(LoudSpeakerControlViewModel.StreamInfo);
            this.SelectedAudioSource = LCAudioConst.AudioSource.SCR_TYPE_FILE;
            this.SelectedPlayMode = LCAudioConst.CommuncationMode.cUnicast;
            this._IntptrPlayParam->CastMode = (int)this.SelectedPlayMode;
            // The multicast interface and the extra unicast address both default to the first IPv4
            // address of this host, or to an empty string if it has none.
            this.MulticastIP = LoudSpeakerControlViewModel.GetLocalIP();
            this.ExtendIP = LoudSpeakerControlViewModel.GetLocalIP();
            this._PlayStreamInfo.startpos = 0;
            // Range used by the base class for the level display fed by WM_MSG_AUDIOPOWER.
            this.MinSampleDB = -20000;
            this.MaxSampleDB = 100;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Closing the shown form raises FormClosing, which runs Unload while the handlers are
            // still attached. Disposal therefore also stops playback and releases the native
            // block.
            this._winMsg?.Close();
        }

        /// <summary>
        /// Awaits base initialisation, then replaces IPAddr with the device address derived from
        /// the copter model. On failure it returns false and leaves IPAddr unchanged.
        /// </summary>
        public override async Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            await base.TryInit(copterModel, token);
            string devicePreIP;
            if (!LoadControlViewModelBase.TryGetDevicePreIP(copterModel, this._ipLastNum, out devicePreIP))
            {
                return false;
            }
            this.IPAddr = devicePreIP;
            return true;
        }

        /// <summary>
        /// The message window is built only once across repeated loads, while Infos is cleared
        /// every time.
        /// </summary>
        protected override void Load()
        {
            this.Infos.Clear();
            if (this._winMsg == null)
            {
                // A 1×1, fully transparent, borderless window off-screen and out of the taskbar.
                // It must be shown so that it has a real handle that can receive posted messages.
                this._winMsg = new LoudSpeakerControlViewModel.Form2
                {
                    Width = 1,
                    Height = 1,
                    Left = -1,
                    Top = -1
                };
                this._winMsg.WndProcInvoked += new EventHandler<LoudSpeakerControlViewModel.WndProcEventArgs>(this.WinMsg_WndProcInvoked);
                this._winMsg.FormClosing += new FormClosingEventHandler(this.WinMsg_FormClosing);
                this._winMsg.ShowInTaskbar = false;
                this._winMsg.Opacity = 0.0;
                this._winMsg.FormBorderStyle = FormBorderStyle.None;
                this._winMsg.Show();
                this._hWnd = this._winMsg.Handle;
            }
        }

        /// <summary>
        /// Order matters: playback and recording are stopped first, then Lc_Wait blocks on the
        /// native side. The parameter block is freed only when Lc_Wait returns 0; on -1 or -2 it
        /// stays allocated.
        /// </summary>
        protected override unsafe void Unload()
        {
            if (this.IsBtnStopEnabled || this.IsSoundCardPlaying)
            {
                this.Stop();
            }
            if (this.IsRecoringToFile || this.IsRecordingRealtime)
            {
                this.StopRecord();
            }
            switch (LCAudioThrDll.Lc_Wait(this._IntptrPlayParam))
            {
                case 0:
                    LCAudioThrDll.Lc_Play_FreeMem(this._IntptrPlayParam);
                    break;
                case -1:
                    break;
                case -2:
                    break;
            }
            this._winMsg.WndProcInvoked -= new EventHandler<LoudSpeakerControlViewModel.WndProcEventArgs>(this.WinMsg_WndProcInvoked);
            this._winMsg.FormClosing -= new FormClosingEventHandler(this.WinMsg_FormClosing);
        }

        /// <summary>
        /// Pressing starts sound-card playback through PlayAsync(false). Releasing cancels any
        /// pending wait in PlayAsync and stops the current playback.
        /// </summary>
        protected override async Task PressToSpeakOrNotAsync(bool bSpeak)
        {
            this.IsBtnPlayEnabled = false;
            this.IsAllowedAddFile = false;
            this.IsSoundCardPlaying = bSpeak;
            if (this.IsSoundCardPlaying)
            {
                this.IsBtnPlayEnabled = true;
                this.IsAllowedAddFile = true;
                this.IsBtnPauseEnabled = false;
                await this.PlayAsync(false);
            }
            else
            {
                this._ctsWaitingStopped?.Cancel();
                this.Stop();
            }
        }

        /// <summary>
        /// Picks the format from the extension (mp3, mp2, wav, wma; case-insensitive) and then asks
        /// the native side for file info. On success it also writes the file's sample rate into the
        /// native block, which overrides the 44100 Hz that InitParam sets for the sound card.
        /// </summary>
        private unsafe LCAudioConst.AudioFileFormat GetFileFormat(string filename, out int duration)
        {
            duration = 0;
            if (System.IO.File.Exists(filename))
            {
                LCAudioConst.AudioFileFormat audioFileFormat = LCAudioConst.AudioFileFormat.AFILE_FORMAT_ERR;
                string extension = System.IO.Path.GetExtension(filename).ToLower();
                if (extension == ".mp3")
                {
                    audioFileFormat = LCAudioConst.AudioFileFormat.AFILE_FORMAT_MP3;
                }
                else if (extension == ".mp2")
                {
                    audioFileFormat = LCAudioConst.AudioFileFormat.AFILE_FORMAT_MP2;
                }
                else if (extension == ".wav")
                {
                    audioFileFormat = LCAudioConst.AudioFileFormat.AFILE_FORMAT_WAV;
                }
                else if (extension == ".wma")
                {
                    audioFileFormat = LCAudioConst.AudioFileFormat.AFILE_FORMAT_WMA;
                }
                if (audioFileFormat != LCAudioConst.AudioFileFormat.AFILE_FORMAT_ERR)
                {
                    _Fileinfo fileinfo = default(_Fileinfo);
                    if (LCAudioThrDll.Lc_Get_FileInfo(filename, ref fileinfo) == 0)
                    {
                        // Integer division truncates, so 185999 becomes 185.
                        duration = fileinfo.Duration / 1000;
                        this._IntptrPlayParam->nSamplesPerSec = fileinfo.SampleRate;
                    }
                    else
                    {
                        this.DisplayStatusInfo("获取文件信息失败！");
                        // A native info failure is reported as a format error, so callers that
                        // check only for AFILE_FORMAT_ERR treat it the same as an unknown
                        // extension.
                        audioFileFormat = LCAudioConst.AudioFileFormat.AFILE_FORMAT_ERR;
                    }
                }
                return audioFileFormat;
            }
            // A missing file gives a distinct result, AFILE_NOT_EXIST, which Play checks
            // separately from format errors.
            return LCAudioConst.AudioFileFormat.AFILE_NOT_EXIST;
        }

        /// <summary>
        /// Accepts four dot-separated digit groups with each value below 256. Leading zeros pass,
        /// so "007" counts as 7, and IPv6 text fails the pattern.
        /// </summary>
        private static bool IsLegalIP(string strIPadd)
        {
            if (Regex.IsMatch(strIPadd, "^\\d+\\.\\d+\\.\\d+\\.\\d+$"))
            {
                string[] parts = strIPadd.Split(new char[]
                {
                    '.'
                });
                if (parts.Length == 4 || parts.Length == 6)
                {
                    if (int.Parse(parts[0]) < 256 && int.Parse(parts[1]) < 256 & int.Parse(parts[2]) < 256 & int.Parse(parts[3]) < 256)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first host address whose text passes IsLegalIP, which in practice is the
        /// first IPv4 address. It returns an empty string when there is none.
        /// </summary>
        private static string GetLocalIP()
        {
            string result = string.Empty;
            IPAddress[] addressList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            for (int i = 0; i < addressList.Length; i++)
            {
                IPAddress ipaddress = addressList[i];
                if (LoudSpeakerControlViewModel.IsLegalIP(ipaddress.ToString()))
                {
                    result = ipaddress.ToString();
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the current view-model settings into the native block and calls Lc_Init. It
        /// returns 0 on success, -1 if Lc_Init fails (the native error code is looked up), and -2
        /// for an unlisted source or a file-format error. Play calls it and proceeds only on 0.
        /// </summary>
        private unsafe int InitParam(IntPtr hWnd)
        {
            // The native window-handle field is 32 bits wide, so the handle is narrowed with
            // ToInt32.
            this._IntptrPlayParam->hWnd = (uint)hWnd.ToInt32();
            this._IntptrPlayParam->Priority = this.Priority;
            this._IntptrPlayParam->Volume = this.Volume;
            this._IntptrPlayParam->Bass = this.Bass;
            this._IntptrPlayParam->Bass_En = this.Bass_En;
            this._IntptrPlayParam->Treble = this.Treble;
            this._IntptrPlayParam->Treble_En = this.Treble_En;
            switch (this.SelectedPlayMode)
            {
                case LCAudioConst.CommuncationMode.cUnicast:
                    this._IntptrPlayParam->CastMode = (int)this.SelectedPlayMode;
                    this._IntptrPlayParam->IP = this.GetIpAdress(this.IPAddr);
                    break;
                case LCAudioConst.CommuncationMode.cMulticast:
                    this._IntptrPlayParam->CastMode = (int)this.SelectedPlayMode;
                    this._IntptrPlayParam->IP = this.GetIpAdress(this.MulticastIP);
                    // In multicast mode IP holds the local interface address and MultiGroup holds
                    // the group address from IPAddr, reinterpreted as a signed int without
                    // overflow checking.
                    this._IntptrPlayParam->MultiGroup = unchecked((int)this.GetIpAdress(this.IPAddr));
                    break;
                case LCAudioConst.CommuncationMode.cBroadcast:
                    this._IntptrPlayParam->CastMode = (int)this.SelectedPlayMode;
                    // Broadcast sends no explicit address, only a zero IP.
                    this._IntptrPlayParam->IP = 0u;
                    break;
            }
            this._ModeStr = this.SelectedPlayMode.ToString();
            switch (this.SelectedAudioSource)
            {
                case LCAudioConst.AudioSource.SCR_TYPE_FILE:
                    this._IntptrPlayParam->SourceType = (short)this.SelectedAudioSource;
                    break;
                case LCAudioConst.AudioSource.SCR_TYPE_AUDIOCARD:
                    this._IntptrPlayParam->SourceType = (short)this.SelectedAudioSource;
                    this._IntptrPlayParam->DeviceID = 0;
                    this._IntptrPlayParam->nChannels = 2;
                    this._IntptrPlayParam->nSamplesPerSec = 44100;
                    // Writing a single zero byte makes MuxName an empty C string.
                    byte* muxName = this._IntptrPlayParam->MuxName;
                    byte b = System.Convert.ToByte('\0');
                    *muxName = b;
                    this._IntptrPlayParam->OptionByte = (short)(this.IsDisabledSample ? 1 : 0);
                    break;
                case LCAudioConst.AudioSource.SCR_TYPE_BUFFER:
                    this._IntptrPlayParam->SourceType = (short)this.SelectedAudioSource;
                    using (FileStream fileStream = System.IO.File.Open(this.SelectedPlayItem?.Filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        if (fileStream.Length > 0L)
                        {
                            // The whole file is read into one array. Any previously pinned array
                            // is freed before the new one is pinned, so at most one buffer is ever
                            // held.
                            byte[] fileData = new byte[fileStream.Length + 1L];
                            fileStream.Read(fileData, 0, System.Convert.ToInt32(fileStream.Length));
                            if (this._IsAllocatedMem)
                            {
                                this._BufferHandle.Free();
                                this._IsAllocatedMem = false;
                            }
                            this._BufferHandle = GCHandle.Alloc(fileData, GCHandleType.Pinned);
                            this._IsAllocatedMem = true;
                            this._IntptrPlayParam->AudioBuf = this._BufferHandle.AddrOfPinnedObject();
                            this._IntptrPlayParam->AudioBufferLength = System.Convert.ToInt32(fileStream.Length);
                        }
                        else
                        {
                            // An empty file leaves no buffer at all, so the native side receives a
                            // zero pointer.
                            this._IntptrPlayParam->AudioBuf = IntPtr.Zero;
                        }
                        break;
                    }
                case LCAudioConst.AudioSource.SCR_TYPE_STREAM:
                    this._IntptrPlayParam->SourceType = (short)this.SelectedAudioSource;
                    this._IntptrPlayParam->nChannels = 2;
                    using (FileStream fileStream2 = System.IO.File.Open(this.SelectedPlayItem?.Filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    {
                        // The whole file is loaded into memory and the read position is reset, so
                        // each stream play starts from byte 0. StreamTimer_Tick then hands it to
                        // Lc_InputData in chunks.
                        this._PlayStreamInfo.startpos = 0;
                        this._PlayStreamInfo.buflen = System.Convert.ToInt32(fileStream2.Length);
                        this._PlayStreamInfo.senddata = new byte[this._PlayStreamInfo.buflen];
                        fileStream2.Read(this._PlayStreamInfo.senddata, 0, this._PlayStreamInfo.buflen);
                        fileStream2.Close();
                        fileStream2.Dispose();
                        break;
                    }
                default:
                    return -2;
            }
            // SourceType 1 skips the file check. For every other type only AFILE_FORMAT_ERR aborts
            // here, and the duration found becomes both Duration and the progress-bar maximum.
            if (this._IntptrPlayParam->SourceType != 1)
            {
                int duration;
                if (this.GetFileFormat(this.SelectedPlayItem?.Filename, out duration) == LCAudioConst.AudioFileFormat.AFILE_FORMAT_ERR)
                {
                    this.DisplayStatusInfo("文件不存在！");
                    return -2;
                }
                this.Duration = duration;
                this.PrgBarPlayMax = this.Duration;
            }
            // With no selected item an empty string is passed as the file name, which sound-card
            // playback relies on.
            if (LCAudioThrDll.Lc_Init(this.SelectedPlayItem?.Filename ?? string.Empty, this._IntptrPlayParam) == 0)
            {
                this.DisplayStatusInfo("初始化参数成功");
                return 0;
            }
            int error = LCAudioThrDll.Lc_GetLastError(this._IntptrPlayParam);
            this.DisplayStatusInfo("初始化参数失败，错误代码：" + error.ToString());
            return -1;
        }

        private void DisplayStatusInfo(string infoStr)
        {
        }

        /// <summary>
        /// Sets button, timer and progress state to match the source type in the native block, and
        /// enables unicast add/delete only for CastMode 0. It always returns 0. For SourceType 0
        /// and 2 the progress maximum, which is the file duration, also becomes Duration.
        /// </summary>
        private unsafe int SetControlInfo()
        {
            this.PrgBarPlay = 0f;
            if (this._IntptrPlayParam->CastMode == 0)
            {
                this.IsBtnUnicastAddOrDelEnabled = true;
            }
            else
            {
                this.IsBtnUnicastAddOrDelEnabled = false;
            }
            switch (this._IntptrPlayParam->SourceType)
            {
                case 0:
                case 2:
                    this.IsBtnPlayEnabled = false;
                    this.IsAllowedAddFile = false;
                    this.IsBtnContinueEnabled = false;
                    this.IsBtnPauseEnabled = true;
                    this.IsBtnStopEnabled = true;
                    this.IsBtnVolumeIncEnabled = true;
                    this.IsBtnVolumeDecEnabled = true;
                    this.IsBtnRecordStartEnabled = false;
                    this.IsBtnRecordStopEnabled = false;
                    this._PlayTimer.Enabled = true;
                    this.Duration = (int)this.PrgBarPlayMax;
                    break;
                case 1:
                    this.PrgBarPlay = 0f;
                    this.PrgBarPlayMax = 100f;
                    this.IsBtnPauseEnabled = false;
                    this.IsBtnContinueEnabled = false;
                    this.IsBtnStopEnabled = true;
                    this.IsBtnVolumeIncEnabled = true;
                    this.IsBtnVolumeDecEnabled = true;
                    this.IsBtnRecordStartEnabled = true;
                    this.IsBtnRecordStopEnabled = false;
                    this._PlayTimer.Enabled = true;
                    this.Duration = 0;
                    break;
                case 3:
                    this.PrgBarPlay = 0f;
                    this.PrgBarPlayMax = 100f;
                    this.IsBtnPlayEnabled = false;
                    this.IsAllowedAddFile = false;
                    this.IsBtnPauseEnabled = false;
                    this.IsBtnContinueEnabled = false;
                    this.IsBtnStopEnabled = true;
                    this.IsBtnVolumeIncEnabled = true;
                    this.IsBtnVolumeDecEnabled = true;
                    this.IsBtnRecordStartEnabled = false;
                    this.IsBtnRecordStopEnabled = false;
                    this._PlayTimer.Enabled = true;
                    this.Duration = 0;
                    break;
                default:
                    this.PrgBarPlay = 0f;
                    this.PrgBarPlayMax = 100f;
                    this.IsBtnPlayEnabled = false;
                    this.IsAllowedAddFile = false;
                    this.IsBtnPauseEnabled = false;
                    this.IsBtnContinueEnabled = false;
                    this.IsBtnStopEnabled = false;
                    this.IsBtnVolumeIncEnabled = false;
                    this.IsBtnVolumeDecEnabled = false;
                    this.IsBtnRecordStartEnabled = false;
                    this.IsBtnRecordStopEnabled = false;
                    this._PlayTimer.Enabled = false;
                    this.Duration = 0;
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Runs Stop and the following Play on a worker task. The source field is assigned
        /// directly, so the source change handler does not run and no change notification is
        /// raised. A request that arrives while the task is still running awaits that same task
        /// instead of starting a new one.
        /// </summary>
        protected override async Task PlayAsync(bool isFile)
        {
            LCAudioConst.AudioSource src = isFile ? LCAudioConst.AudioSource.SCR_TYPE_FILE : LCAudioConst.AudioSource.SCR_TYPE_AUDIOCARD;
            if (this._taskForPlay == null || this._taskForPlay.IsCompleted || this._taskForPlay.IsCanceled)
            {
                this.IsBtnPrevItemEnabled = false;
                this.IsBtnNextItemEnabled = false;
                this._ctsWaitingStopped = new CancellationTokenSource();
                this._taskForPlay = Task.Run(async delegate
                {
                    try
                    {
                        this._SelectedAudioSource = src;
                        this.Stop();
                        // Waits in 500 ms steps until the completion message has cleared both
                        // IsStopping and the thread id. Cancelling the token makes Task.Delay
                        // throw TaskCanceledException, which skips Play but still re-enables the
                        // previous and next buttons.
                        while (this.IsStopping || this._PlayTreadId != 0)
                        {
                            await Task.Delay(500, this._ctsWaitingStopped.Token);
                        }
                        this.Play();
                    }
                    catch (TaskCanceledException)
                    {
                    }
                    this.IsBtnPrevItemEnabled = true;
                    this.IsBtnNextItemEnabled = true;
                });
            }
            await this._taskForPlay;
        }

        /// <summary>
        /// Only acts during playback. Volume moves by one step and the button states follow the
        /// limits: at VolumeMax - 1 one press reaches VolumeMax, which disables increase and
        /// enables decrease.
        /// </summary>
        protected override void VolumeInc()
        {
            if (this._PlayTreadId > 0)
            {
                if (this.Volume < this.VolumeMax)
                {
                    this.Volume += 1;
                }
                if (this.Volume >= this.VolumeMax)
                {
                    this.IsBtnVolumeIncEnabled = false;
                }
                else
                {
                    this.IsBtnVolumeIncEnabled = true;
                }
                if (this.Volume > this.VolumeMin)
                {
                    this.IsBtnVolumeDecEnabled = true;
                }
            }
        }

        /// <summary>
        /// Mirror of VolumeInc: it steps down by one, disables decrease at VolumeMin, and
        /// re-enables increase once below VolumeMax.
        /// </summary>
        protected override void VolumeDec()
        {
            if (this._PlayTreadId > 0)
            {
                if (this.Volume > this.VolumeMin)
                {
                    this.Volume -= 1;
                }
                if (this.Volume <= this.VolumeMin)
                {
                    this.IsBtnVolumeDecEnabled = false;
                }
                else
                {
                    this.IsBtnVolumeDecEnabled = true;
                }
                if (this.Volume < this.VolumeMax)
                {
                    this.IsBtnVolumeIncEnabled = true;
                }
            }
        }

        /// <summary>
        /// On a successful InitParam, starts the native thread and records its id. For SourceType 0
        /// the selected item is tagged with that id so that the completion message can find it.
        /// SourceType 3 starts the timer that feeds stream data. If Lc_Play returns zero or less,
        /// play and add-file are re-enabled.
        /// </summary>
        private unsafe void Play()
        {
            if (this.InitParam(this._hWnd) == 0)
            {
                this._PlayTreadId = LCAudioThrDll.Lc_Play(this._IntptrPlayParam);
                if (this._PlayTreadId > 0)
                {
                    if (this._IntptrPlayParam->SourceType == 0)
                    {
                        int duration;
                        // Only a missing file blocks the UI update here. Any other result,
                        // including a format error, still tags the item and enables pause.
                        if (this.GetFileFormat(this.SelectedPlayItem?.Filename, out duration) != LCAudioConst.AudioFileFormat.AFILE_NOT_EXIST)
                        {
                            this.Duration = duration;
                            this.SetControlInfo();
                            PlayItem selectedPlayItem = this.SelectedPlayItem;
                            if (selectedPlayItem != null)
                            {
                                selectedPlayItem.IsPlaying = true;
                                selectedPlayItem.PlayThreadId = this._PlayTreadId;
                            }
                            this.IsBtnPauseEnabled = true;
                        }
                        else
                        {
                            this.IsBtnPlayEnabled = true;
                            this.IsAllowedAddFile = true;
                        }
                    }
                    else if (this._IntptrPlayParam->SourceType == 3)
                    {
                        this._StreamTimer.Enabled = true;
                    }
                    this.DisplayStatusInfo(string.Format("开始{0}042播放，线程ID：{1}042。", this._ModeStr, this._PlayTreadId));
                    return;
                }
                this.DisplayStatusInfo(this._ModeStr + "042播放失败！");
                this.IsBtnPlayEnabled = true;
                this.IsAllowedAddFile = true;
            }
        }

        /// <summary>
        /// Buttons switch to the paused state whatever Lc_Pause returns. WM_MSG_PAUSE sets them
        /// again when the native side confirms.
        /// </summary>
        protected override unsafe void Pause()
        {
            if (this._PlayTreadId > 0)
            {
                if (LCAudioThrDll.Lc_Pause(this._IntptrPlayParam) == 0)
                {
                    this.DisplayStatusInfo("暂停播放成功！");
                }
                else
                {
                    this.DisplayStatusInfo("暂停播放失败！");
                }
                this.IsBtnPauseEnabled = false;
                this.IsBtnContinueEnabled = true;
            }
        }

        /// <summary>
        /// Buttons switch back to the playing state whatever Lc_Continue returns. WM_MSG_CONTINUE
        /// repeats this when the native side confirms.
        /// </summary>
        protected override unsafe void Continue()
        {
            if (this._PlayTreadId > 0)
            {
                if (LCAudioThrDll.Lc_Continue(this._IntptrPlayParam) == 0)
                {
                    this.DisplayStatusInfo("继续播放成功！");
                }
                else
                {
                    this.DisplayStatusInfo("继续播放失败！");
                }
                this.IsBtnContinueEnabled = false;
                this.IsBtnPauseEnabled = true;
            }
        }

        /// <summary>
        /// Only requests a stop. Recording from SourceType 1 is ended first. On success IsStopping
        /// stays true and the thread id stays set until WM_MSG_COMPLETED, which does the real
        /// cleanup and releases the wait in PlayAsync.
        /// </summary>
        protected override unsafe void Stop()
        {
            if (this._PlayTreadId > 0)
            {
                if (this._IntptrPlayParam->SourceType == 1 && this.IsBtnRecordStopEnabled)
                {
                    this.StopRecord();
                }
                if (LCAudioThrDll.Lc_Stop(this._IntptrPlayParam) == 0)
                {
                    if (this._IntptrPlayParam->SourceType == 3)
                    {
                        this._StreamTimer.Enabled = false;
                    }
                    this.IsBtnStopEnabled = false;
                    this.IsStopping = true;
                }
                else
                {
                    this.DisplayStatusInfo("停止播放失败！");
                }
                this.IsBtnPauseEnabled = false;
                this.IsBtnContinueEnabled = false;
            }
        }

        /// <summary>
        /// Packs the four address bytes, in the order they are written, into a uint through
        /// BitConverter. On a little-endian machine a.b.c.d becomes a + b·2^8 + c·2^16 + d·2^24, so
        /// the first octet sits in the lowest byte. Text that does not parse gives 0.
        /// </summary>
        private uint GetIpAdress(string IpStr)
        {
            IPAddress iPAddress;
            if (IPAddress.TryParse(IpStr, out iPAddress))
            {
                return BitConverter.ToUInt32(iPAddress.GetAddressBytes(), 0);
            }
            this.DisplayStatusInfo("输入的IP格式不对！");
            return 0u;
        }

        /// <summary>
        /// Adds ExtendIP as an extra unicast target of the running play thread. Lc_AddIP is treated
        /// as successful only when it returns a value above zero.
        /// </summary>
        private unsafe void UnicastAdd()
        {
            if (this._PlayTreadId > 0)
            {
                if (LoudSpeakerControlViewModel.IsLegalIP(this.ExtendIP.Trim()))
                {
                    uint adress = this.GetIpAdress(this.ExtendIP.Trim());
                    if (LCAudioThrDll.Lc_AddIP(this._IntptrPlayParam, adress) > 0)
                    {
                        this.DisplayStatusInfo("添加单播IP成功！");
                        return;
                    }
                    this.DisplayStatusInfo("添加单播IP失败！");
                    return;
                }
                else
                {
                    this.DisplayStatusInfo("输入的IP格式不对！");
                }
            }
        }

        /// <summary>
        /// Removes ExtendIP from the running play thread. Unlike Lc_AddIP, Lc_DelIP is treated as
        /// successful only when it returns exactly 0.
        /// </summary>
        private unsafe void UnicastDel()
        {
            if (this._PlayTreadId > 0)
            {
                if (LoudSpeakerControlViewModel.IsLegalIP(this.ExtendIP.Trim()))
                {
                    uint adress = this.GetIpAdress(this.ExtendIP.Trim());
                    if (LCAudioThrDll.Lc_DelIP(this._IntptrPlayParam, adress) == 0)
                    {
                        this.DisplayStatusInfo("删除单播IP成功！");
                        return;
                    }
                    this.DisplayStatusInfo("删除单播IP失败！");
                    return;
                }
                else
                {
                    this.DisplayStatusInfo("输入的IP格式不对！");
                }
            }
        }

        /// <summary>
        /// Returns a copy of the next chunk of the stream data, at most 65536 bytes, starting at
        /// startpos, or null when nothing remains. With totallen 150000, successive positions give
        /// chunks of 65536, 65536 and 18928 bytes, then null.
        /// </summary>
        private byte[] GetFileData(int startpos, int totallen)
        {
            int remaining = totallen - startpos;
            if (remaining <= 0)
            {
                return null;
            }
            int length = 0;
            if (remaining > 65536)
            {
                length = 65536;
            }
            else if (remaining > 0)
            {
                length = remaining;
            }
            if (length == 0)
            {
                return null;
            }
            byte[] data = new byte[length];
            System.Array.Copy(this._PlayStreamInfo.senddata, startpos, data, 0, length);
            return data;
        }

        private unsafe void Miccheck_CheckedChanged()
        {
            this._IntptrPlayParam->OptionByte = (short)(this.IsDisabledSample ? 1 : 0);
        }

        /// <summary>
        /// Acts only while a play thread exists. On failure the record-stop button stays enabled
        /// and the native error code is looked up.
        /// </summary>
        protected unsafe void StopRecord()
        {
            if (this._PlayTreadId > 0)
            {
                if (LCAudioThrDll.Lc_Record_Stop(this._IntptrPlayParam) == 0)
                {
                    this.IsBtnRecordStopEnabled = false;
                    this.IsBtnRecordStartEnabled = true;
                    this.DisplayStatusInfo("录音成功，录音文件：" + this.RecordFilename);
                    return;
                }
                else
                {
                    int error = LCAudioThrDll.Lc_GetLastError(this._IntptrPlayParam);
                    this.DisplayStatusInfo("停止录音失败，错误代码：" + System.Convert.ToString(error));
                }
            }
        }

        /// <summary>
        /// Asks for a target file, then starts native recording on the running thread. The buttons
        /// switch only when Lc_Record_Start returns 0.
        /// </summary>
        protected unsafe void StartRecord()
        {
            if (this._PlayTreadId > 0)
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        this.RecordFilename = saveFileDialog.FileName;
                        if (LCAudioThrDll.Lc_Record_Start(this._IntptrPlayParam, this.RecordFilename) == 0)
                        {
                            this.IsBtnRecordStopEnabled = true;
                            this.IsBtnRecordStartEnabled = false;
                            this.DisplayStatusInfo("开始录音...");
                        }
                        else
                        {
                            int error = LCAudioThrDll.Lc_GetLastError(this._IntptrPlayParam);
                            this.DisplayStatusInfo("开始录音失败，错误代码：" + System.Convert.ToString(error));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// If the source changes while playback can be stopped, or while a recording is running,
        /// that activity is stopped first. Both operands of the first test are evaluated because
        /// &amp; does not short-circuit. Afterwards the playback controls are reset to idle, so a
        /// new play is needed.
        /// </summary>
        private unsafe void CmbAudioSource_SelectedIndexChanged()
        {
            if (((this._IntptrPlayParam->SourceType != (short)this.SelectedAudioSource) & this.IsBtnStopEnabled) || this.IsBtnRecordStopEnabled)
            {
                if (this.IsBtnStopEnabled)
                {
                    this.Stop();
                }
                else
                {
                    this.StopRecord();
                }
            }
            if (this.SelectedAudioSource == LCAudioConst.AudioSource.SCR_TYPE_AUDIOCARD)
            {
                this.IsBtnFileOpenEnabled = false;
                this.IsBtnPlayEnabled = true;
                this.IsAllowedAddFile = true;
                this.IsBtnRecordStartEnabled = false;
                this.IsGrpBoxMicEnabled = true;
            }
            else
            {
                if (this.SelectedAudioSource == LCAudioConst.AudioSource.SCR_TYPE_BUFFER)
                {
                    this._OpenDlgFilter = "(mp3文件)|*.mp3";
                    int duration;
                    // In buffer mode an existing mp3 selection immediately sets Duration and the
                    // progress maximum, but the final line of this method resets that maximum to
                    // 100.
                    if (this.GetFileFormat(this.SelectedPlayItem?.Filename.Trim(), out duration) == LCAudioConst.AudioFileFormat.AFILE_FORMAT_MP3)
                    {
                        this.Duration = duration;
                        this.PrgBarPlayMax = duration;
                    }
                }
                else
                {
                    this._OpenDlgFilter = "(波形PCM文件)|*.pcm";
                }
                this.IsBtnFileOpenEnabled = true;
                // Play is enabled only when the selected item has a non-empty file name. With no
                // selection the comparison is false.
                this.IsBtnPlayEnabled = this.SelectedPlayItem?.Filename.Length > 0;
                this.IsAllowedAddFile = this.IsBtnPlayEnabled;
                this.IsBtnRecordStartEnabled = false;
                this.IsGrpBoxMicEnabled = false;
            }
            if (this.SelectedPlayMode == LCAudioConst.CommuncationMode.cUnicast)
            {
                this.IsGrpBoxExtendEnabled = true;
            }
            else
            {
                this.IsGrpBoxExtendEnabled = false;
            }
            this.PrgBarPlayMax = 100f;
            this.IsBtnPauseEnabled = false;
            this.IsBtnContinueEnabled = false;
            this.IsBtnStopEnabled = false;
            this.IsBtnVolumeIncEnabled = false;
            this.IsBtnVolumeDecEnabled = false;
            this.IsBtnRecordStopEnabled = false;
            this._PlayTimer.Enabled = false;
        }

        private void CmbPlayMode_SelectedIndexChanged()
        {
            // The stream feed is halted on any mode change, so stream data never keeps flowing
            // under the new mode's settings.
            if (this._StreamTimer.Enabled)
            {
                this._StreamTimer.Enabled = false;
            }
            switch (this.SelectedPlayMode)
            {
                // Broadcast forces the broadcast target and locks the address box. Multicast
                // restores the default group address and refreshes the interface address. Unicast
                // keeps whatever IPAddr already holds.
                case LCAudioConst.CommuncationMode.cBroadcast:
                    this.IPAddr = "255.255.255.255";
                    this.IsEdtIPAddrEnabled = false;
                    this.TargetIpTitle = "目标IP地址";
                    this.IsTxtBoxMulticastIPEnabled = false;
                    this.IsGrpBoxExtendEnabled = false;
                    break;
                case LCAudioConst.CommuncationMode.cMulticast:
                    this.IPAddr = "234.0.0.95";
                    this.IsEdtIPAddrEnabled = true;
                    this.TargetIpTitle = "支持IP地址";
                    this.MulticastIP = LoudSpeakerControlViewModel.GetLocalIP();
                    this.IsTxtBoxMulticastIPEnabled = true;
                    this.IsGrpBoxExtendEnabled = false;
                    this.EdtIPAddr?.Focus();
                    break;
                case LCAudioConst.CommuncationMode.cUnicast:
                    this.IsEdtIPAddrEnabled = true;
                    this.TargetIpTitle = "单播IP地址";
                    this.IsTxtBoxMulticastIPEnabled = false;
                    this.IsGrpBoxExtendEnabled = true;
                    this.IsBtnUnicastAddOrDelEnabled = false;
                    this.EdtIPAddr?.Focus();
                    return;
            }
        }

        /// <summary>
        /// During playback the change is sent to the native thread at once. Otherwise the new
        /// Volume is only picked up by the next InitParam.
        /// </summary>
        protected override unsafe void TakBarVolume_ValueChanged()
        {
            if (this._PlayTreadId > 0)
            {
                LCAudioThrDll.Lc_Set_Volume(this._IntptrPlayParam, this.Volume);
            }
        }

        /// <summary>
        /// Each tick sends the next chunk. startpos advances only when Lc_InputData returns 0, so a
        /// rejected chunk is retried on the next tick. Once the data runs out, the 41st empty tick
        /// stops the timer and, if stop is enabled, playback, and resets the counter.
        /// </summary>
        protected override unsafe void StreamTimer_Tick(object sender, EventArgs e)
        {
            byte[] fileData = this.GetFileData(this._PlayStreamInfo.startpos, this._PlayStreamInfo.buflen);
            if (fileData != null)
            {
                if (LCAudioThrDll.Lc_InputData(this._IntptrPlayParam, fileData, fileData.Length) == 0)
                {
                    this._PlayStreamInfo.startpos += fileData.Length;
                    return;
                }
            }
            else
            {
                this._DelayNum++;
                if (this._DelayNum > 40)
                {
                    if (this._PlayStreamInfo.startpos >= this._PlayStreamInfo.buflen)
                    {
                        this._StreamTimer.Enabled = false;
                        if (this.IsBtnStopEnabled)
                        {
                            this.Stop();
                            this._DelayNum = 0;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For SourceType 0 and 2 the bar advances by one per tick until it reaches its maximum.
        /// Every other type holds the bar at half of its maximum, since it has no known length.
        /// </summary>
        protected override unsafe void PlayTimer_Tick(object sender, EventArgs e)
        {
            if (this._IntptrPlayParam->SourceType == 0 || this._IntptrPlayParam->SourceType == 2)
            {
                if (this.PrgBarPlay < this.PrgBarPlayMax)
                {
                    this.PrgBarPlay += 1f;
                    return;
                }
                if (this._IntptrPlayParam->SourceType == 1)
                {
                    this.PrgBarPlay = 0f;
                    return;
                }
            }
            else
            {
                this.PrgBarPlay = this.PrgBarPlayMax / 2f;
            }
        }

        /// <summary>
        /// Handles status messages posted by the native library to the hidden window. Each message
        /// handled here sets Handled, so Form2 skips default processing.
        /// </summary>
        private void WinMsg_WndProcInvoked(object sender, LoudSpeakerControlViewModel.WndProcEventArgs e)
        {
            switch (e.Msg.Msg)
            {
                case LCAudioConst.WM_MSG_COMPLETED:
                    this._PlayTimer.Enabled = false;
                    this.PrgBarPlay = 0f;
                    this.IsBtnPlayEnabled = true;
                    this.IsAllowedAddFile = true;
                    this.IsBtnContinueEnabled = false;
                    this.IsBtnPauseEnabled = false;
                    this.IsBtnStopEnabled = false;
                    this.IsBtnVolumeIncEnabled = false;
                    this.IsBtnVolumeDecEnabled = false;
                    this.IsBtnRecordStartEnabled = false;
                    this.IsBtnRecordStopEnabled = false;
                    this.IsBtnUnicastAddOrDelEnabled = false;
                    // WParam carries the id of the thread that finished. It is compared with the
                    // PlayThreadId stored on the items, so the right item is cleared even if it is
                    // no longer selected.
                    int playThreadID = e.Msg.WParam.ToInt32();
                    if (this._IsAllocatedMem)
                    {
                        this._BufferHandle.Free();
                        this._IsAllocatedMem = false;
                    }
                    // The playlist lookup runs through RunOnUIThread, as the collection belongs to
                    // the UI.
                    base.RunOnUIThread(delegate
                    {
                        PlayItem playItem = this.PlayList.FirstOrDefault(delegate (PlayItem x)
                        {
                            return x.PlayThreadId == playThreadID;
                        });
                        if (playItem != null)
                        {
                            playItem.IsPlaying = false;
                        }
                    }, false);
                    this.DisplayStatusInfo(string.Format("结束播放，线程ID：{0}", playThreadID));
                    // Clearing the thread id and IsStopping here is what ends the polling loop in
                    // PlayAsync.
                    this._PlayTreadId = 0;
                    this.PrgBarPlay = 0f;
                    this.IsStopping = false;
                    e.Handled = true;
                    return;
                case LCAudioConst.WM_MSG_PAUSE:
                    this._PlayTimer.Enabled = false;
                    this.IsBtnContinueEnabled = true;
                    this.IsBtnPauseEnabled = false;
                    this.IsBtnVolumeIncEnabled = false;
                    this.IsBtnVolumeDecEnabled = false;
                    this.DisplayStatusInfo(string.Format("暂停播放，线程ID：{0}", this._PlayTreadId));
                    e.Handled = true;
                    return;
                case LCAudioConst.WM_MSG_CONTINUE:
                    this._PlayTimer.Enabled = true;
                    this.IsBtnContinueEnabled = false;
                    this.IsBtnPauseEnabled = true;
                    this.IsBtnVolumeIncEnabled = true;
                    this.IsBtnVolumeDecEnabled = true;
                    this.DisplayStatusInfo(string.Format("继续播放，线程ID：{0}", this._PlayTreadId));
                    e.Handled = true;
                    return;
                case LCAudioConst.WM_MSG_AUDIOPOWER:
                    // Only the low 16 bits of LParam are kept, as a signed value, so 0xFFF6
                    // becomes -10.
                    this.AudioSampleDB = (short)e.Msg.LParam.ToInt32();
                    e.Handled = true;
                    return;
                default:
                    break;
            }
        }

        /// <summary>
        /// Closing the hidden window, as Dispose does, tears down playback through Unload.
        /// </summary>
        private void WinMsg_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Unload();
        }

        // A speaker's UDP heartbeat, handed on by PrireRaSpeakUdpSender.
        internal event EventHandler<PrireRaSpeakerHeartbeat> GotHeartbeatPacket;

        /// <summary>
        /// Raises the event synchronously on the caller's thread, and does nothing when there are
        /// no subscribers.
        /// </summary>
        internal void OnRaiseGotHeartbeatPacket(PrireRaSpeakerHeartbeat heartbeat)
        {
            this.GotHeartbeatPacket?.Invoke(this, heartbeat);
        }

        #region nested class
        /// <summary>
        /// Window class that exposes every message reaching DefWndProc as an event, so the view
        /// model can intercept the native library's posted messages.
        /// </summary>
        private class Form2 : Form
        {
            public event EventHandler<LoudSpeakerControlViewModel.WndProcEventArgs> WndProcInvoked;

            protected override void DefWndProc(ref Message m)
            {
                LoudSpeakerControlViewModel.WndProcEventArgs wndProcEventArgs = new LoudSpeakerControlViewModel.WndProcEventArgs
                {
                    Msg = m
                };
                EventHandler<LoudSpeakerControlViewModel.WndProcEventArgs> wndProcInvoked = this.WndProcInvoked;
                if (wndProcInvoked != null)
                {
                    wndProcInvoked(this, wndProcEventArgs);
                }
                // Default processing is skipped for messages a handler marked as handled, and
                // applied to all others.
                if (!wndProcEventArgs.Handled)
                {
                    base.DefWndProc(ref m);
                }
            }
        }

        /// <summary>
        /// Carries one window message to the handler, plus a flag the handler sets to suppress
        /// default processing.
        /// </summary>
        private class WndProcEventArgs : EventArgs
        {
            public Message Msg { get; set; }

            public bool Handled { get; set; }
        }

        /// <summary>
        /// Holds the whole stream file (senddata), its length (buflen) and how many bytes have
        /// already been sent (startpos).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct StreamInfo
        {
            public byte[] senddata;

            public int buflen;

            public int startpos;
        }
        #endregion
    }
}
