// SoftwareSetting视图模型

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.IndustryToolDesktop.Views.AlertView;
using PrireRa.SoftwareRegister.Framework;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// SoftwareSetting视图模型
    /// </summary>
    public class SoftwareSettingViewModel : ViewModelBase
    {
        private readonly bool _isInitingParam;
        /// <summary>
        /// Set only inside the constructor, around the block that loads saved settings. The
        /// OperationUIType setter reads it so that loading the saved value does not ask the user to
        /// restart.
        /// </summary>
        private RegisteringWin _registeringWin;
        /// <summary>
        /// Captured from the thread that runs the constructor, and used by RunOnUIThread as the
        /// target context. The view model must therefore be created on the UI thread for
        /// RunOnUIThread calls from worker threads to reach it.
        /// </summary>
        private readonly SynchronizationContext _uiContext;
        private CultureItem _SelectedCultureName;
        /// <summary>
        /// 原始属性:SelectedCultureName,本地界面的语言，即资源语言类型，标识为 中文(简体)，英语(美国)等等
        /// </summary>
        public CultureItem SelectedCultureName
        {
            get
            {
                return _SelectedCultureName;
            }
            set
            {
                // Null items and items with an empty Name are ignored. Set returns false when the
                // value is unchanged, so the culture switch, saving, voice selection and both
                // messages run only on a real change. The constructor also goes through here: if
                // no item matches the current culture, FirstOrDefault gives null and the field
                // stays null.
                if (value != null && !string.IsNullOrEmpty(value.Name) && this.Set(ref _SelectedCultureName, value))
                {
                    App.LangMgr.SetCultureByName(value.Name);
                    ConfigHelper.SaveKeyValue("CultureName", value.Name);
                    VoiceHelper.Speaker.SelectVoice(value.Name);
                    base.MessengerInstance.Send(new LocalCultureChangedMvvmMsg()
                    {
                        CultrueName = value.Name
                    });
                    // Sent with no payload, right after the culture message, so listeners that
                    // depend on the language can rebuild.
                    base.MessengerInstance.Send(new LevelTypeChangedMvvmMsg());
                }
            }
        }

        private bool _IsRegistering = false;
        /// <summary>
        /// 原始属性:IsRegistering,界面是否正在注册或解绑
        /// </summary>
        public bool IsRegistering
        {
            get
            {
                return _IsRegistering;
            }
            set
            {
                this.Set(ref _IsRegistering, value);
            }
        }

        private RegisterErrorCode _ErrorCode;
        /// <summary>
        /// 原始属性:ErrorCode,错误信息代码
        /// </summary>
        public RegisterErrorCode ErrorCode
        {
            get
            {
                return _ErrorCode;
            }
            set
            {
                this.Set(ref _ErrorCode, value);
            }
        }

        private string _RegisterCode;
        /// <summary>
        /// 原始属性:RegisterCode,注册码
        /// </summary>
        public string RegisterCode
        {
            get
            {
                return _RegisterCode;
            }
            set
            {
                this.Set(ref _RegisterCode, value);
            }
        }

        private string _SpeedUnitStr;
        /// <summary>
        /// 原始属性:SpeedUnitStr,速度单位
        /// </summary>
        public string SpeedUnitStr
        {
            get
            {
                return _SpeedUnitStr;
            }
            set
            {
                // Empty strings are rejected, and the side effects run only when Set reports a
                // change.
                if (!string.IsNullOrEmpty(value) && this.Set(ref _SpeedUnitStr, value))
                {
                    // The raw string is saved before it is mapped to the enum, so the config keeps
                    // exactly what the UI chose.
                    ConfigHelper.SaveKeyValue("SpeedUnitStr", value);

                    // "Km/h" maps to Km_h, "m/s" to M_s, "Mph" to Mph, and any other text falls
                    // back to Km_h. For example, the constructor default "D" is saved as "D" but
                    // broadcast as Km_h.
                    SpeedUnitType type =
                        value == "Km/h" ? SpeedUnitType.Km_h :
                        value == "m/s" ? SpeedUnitType.M_s :
                        value == "Mph" ? SpeedUnitType.Mph : SpeedUnitType.Km_h;

                    //发送广播
                    base.MessengerInstance.Send(new ChangedSpeedUnitMvvmMsg(type));
                }
            }
        }

        private string _LatlngFormat;
        /// <summary>
        /// 原始属性:LatlngFormat,经纬度格式
        /// </summary>
        public string LatlngFormat
        {
            get
            {
                return _LatlngFormat;
            }
            set
            {
                // Empty strings are rejected, as in SpeedUnitStr.
                if (!string.IsNullOrEmpty(value) && this.Set(ref _LatlngFormat, value))
                {
                    ConfigHelper.SaveKeyValue("LatlngFormat", value);

                    //发送广播
                    var type = value == "D" ? LatlngFormatType.D : LatlngFormatType.DMS;
                    base.MessengerInstance.Send(new ChangedLatlngFormatMvvmMsg(type));
                }
            }
        }

        private string _EnabledPTZYawAutoMiddle;
        /// <summary>
        /// 原始属性:EnabledPTZYawAutoMiddle,云台偏航滑块是否自动回中
        /// </summary>
        public string EnabledPTZYawAutoMiddle
        {
            get
            {
                return _EnabledPTZYawAutoMiddle;
            }
            set
            {
                // Unlike the unit setters, there is no empty check here, so null or "" are saved
                // and broadcast as well. Only "Y" means AutoMove; anything else, including the
                // default "D", means NoMove.
                if (this.Set(ref _EnabledPTZYawAutoMiddle, value))
                {
                    ConfigHelper.SaveKeyValue("EnabledPTZYawAutoMiddle", value);
                    base.MessengerInstance.Send(new PTZSliderParamChangedMvvmMsg
                    {
                        Type = PTZSliderParamChangedMvvmMsg.PTZSliderType.Yaw,
                        Value = value == "Y" ? PTZSliderParamChangedMvvmMsg.ParamValue.AutoMove : PTZSliderParamChangedMvvmMsg.ParamValue.NoMove
                    });
                }
            }
        }

        private string _EnabledPTZPitchAutoMiddle;
        /// <summary>
        /// 原始属性:EnabledPTZPitchAutoMiddle,云台俯仰滑块是否自动回中
        /// </summary>
        public string EnabledPTZPitchAutoMiddle
        {
            get
            {
                return _EnabledPTZPitchAutoMiddle;
            }
            set
            {
                // Same rule as the yaw setter: "Y" gives AutoMove and every other value gives
                // NoMove, tagged with the Pitch slider type.
                if (this.Set(ref _EnabledPTZPitchAutoMiddle, value))
                {
                    ConfigHelper.SaveKeyValue("EnabledPTZPitchAutoMiddle", value);
                    base.MessengerInstance.Send(new PTZSliderParamChangedMvvmMsg
                    {
                        Type = PTZSliderParamChangedMvvmMsg.PTZSliderType.Pitch,
                        Value = value == "Y" ? PTZSliderParamChangedMvvmMsg.ParamValue.AutoMove : PTZSliderParamChangedMvvmMsg.ParamValue.NoMove
                    });
                }
            }
        }

        private string _OperationUIType;
        /// <summary>
        /// 原始属性:OperationUIType,操作界面类型
        /// </summary>
        public string OperationUIType
        {
            get
            {
                return _OperationUIType;
            }
            set
            {
                if (this.Set(ref _OperationUIType, value))
                {
                    // Saved even while the constructor is loading, which simply writes back the
                    // value just read.
                    ConfigHelper.SaveKeyValue("OperationUIType", _OperationUIType);
                    // The restart prompt only appears for changes made after construction, because
                    // _isInitingParam is true while the constructor loads the saved value.
                    if (!_isInitingParam)
                    {
                        // The prompt is queued on the main window dispatcher with BeginInvoke, so
                        // the setter and the binding update finish before the dialog opens.
                        Application.Current.MainWindow.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            if (PrireRaMessageBox.Show(App.LangMgr.GetResource("ShouldRestartToast"), string.Empty, PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question) == MessageBoxResult.Yes)
                            {
                                // Only a Yes answer restarts, passing "operationUIType" to
                                // ProcessBootHelper.Restart. Otherwise the new value stays saved
                                // and takes effect the next time the program starts.
                                ProcessBootHelper.Restart("operationUIType");
                            }
                        }));
                    }
                }
            }
        }

        private string _EnabledAutoVirtualKeyboard;
        /// <summary>
        /// 原始属性:EnabledAutoVirtualKeyboard,是否启动自动虚拟键盘
        /// </summary>
        public string EnabledAutoVirtualKeyboard
        {
            get
            {
                return _EnabledAutoVirtualKeyboard;
            }
            set
            {
                if (this.Set(ref _EnabledAutoVirtualKeyboard, value))
                {
                    // nameof yields the key "EnabledAutoVirtualKeyboard", the same literal key the
                    // constructor reads.
                    ConfigHelper.SaveKeyValue(nameof(EnabledAutoVirtualKeyboard), _EnabledAutoVirtualKeyboard);
                    // Only the exact string "Y" turns the automatic virtual keyboard on.
                    TapTipHelper.IsEnabled = _EnabledAutoVirtualKeyboard == "Y";
                }
            }
        }

        private string _SelectedCOMPortForDGPS;
        /// <summary>
        /// 原始属性:SelectedCOMPortForDGPS,DGPS选中的COM口名称
        /// </summary>
        public string SelectedCOMPortForDGPS
        {
            get
            {
                return _SelectedCOMPortForDGPS;
            }
            set
            {
                // Not saved to config. OnComUnpluginOrPlugin sets it when a port arrives.
                this.Set(ref _SelectedCOMPortForDGPS, value);
            }
        }

        /// <summary>
        /// Changed from the messenger handler for USB events. The constructor registers it for WPF
        /// collection synchronization with this view model as the lock object, and Dispose removes
        /// that registration.
        /// </summary>
        private readonly ObservableCollection<string> _COMPortsForDGPSDevice = new ObservableCollection<string>();

        /// <summary>
        /// COM口集合,用于DGPS遥控器
        /// </summary>
        public ObservableCollection<string> COMPortsForDGPSDevice
        {
            get
            {
                return _COMPortsForDGPSDevice;
            }
        }

        /// <summary>
        /// Filled once in the constructor, from the .xaml files in the StringResource folder.
        /// </summary>
        private List<CultureItem> _CultureNames = new List<CultureItem>();
        /// <summary>
        /// CultureNames属性
        /// </summary>
        public List<CultureItem> CultureNames
        {
            get
            {
                return _CultureNames;
            }
            protected set
            {
                _CultureNames = value;
            }
        }

        private ICommand _UnRegisterCommand;
        /// <summary>
        /// 原始属性:UnRegister,解绑
        /// </summary>
        public ICommand UnRegisterCommand
        {
            get
            {
                // The command is built on first access and cached, so every later read returns the
                // same instance. Its parameter is the element used to find the owner window for
                // the progress window.
                return _UnRegisterCommand
                    ?? (_UnRegisterCommand = new RelayCommand<FrameworkElement>(
                    async e =>
                    {
                        // ShowLoading only creates the progress window. It is shown later, on the
                        // worker thread, through RunOnUIThread.
                        ShowLoading(e);
                        var msgResult = TextBoxAlertViewWin.Show(Application.Current.TryFindResource("GetUnRegisterStr") as string);
                        // Only Yes continues. Any other result ends the command without showing
                        // anything.
                        switch (msgResult)
                        {
                            case MessageBoxResult.Yes:
                                // The code must be exactly 32 characters. A null, empty or
                                // differently sized code is dropped without any message.
                                if (!string.IsNullOrEmpty(RegisterCode) && RegisterCode.Length == 32)
                                {
                                    // The online call runs on a thread-pool thread, so every
                                    // window operation inside goes through RunOnUIThread. Its
                                    // default synchronous Send waits until the UI work is done.
                                    await Task.Run(async () =>
                                    {
                                        // Resetting to the default value first means no result
                                        // from an earlier run is left while the request is in
                                        // flight.
                                        ErrorCode = default(RegisterErrorCode);
                                        IsRegistering = true;
                                        RunOnUIThread(() => _registeringWin.Show());
                                        ErrorCode = await SoftwareRegisterHelper.RegisterOnline(RegisterCode, Assembly.GetEntryAssembly().GetName().Version.ToString());
                                        RunOnUIThread(() => _registeringWin.Hide());

                                        string msg = string.Empty;
                                        string tipString = string.Empty;
                                        // msg stays empty for any code the switch does not list,
                                        // RegisterSucceed included. The success box then has an
                                        // empty body and only the "SucceedStr" title.
                                        HandleTheErrorCode(ErrorCode, ref msg);

                                        RunOnUIThread(() =>
                                        {
                                            // RegisterSucceed picks the OK icon and the success
                                            // title. Every other code is shown as an error.
                                            if (ErrorCode == RegisterErrorCode.RegisterSucceed)
                                            {
                                                tipString = App.LangMgr.GetResource("SucceedStr");
                                                PrireRaMessageBox.Show(msg, string.Empty, PrireraMessageBoxButton.Close, PrireraMessageBoxImage.OK, title: tipString);
                                            }
                                            else
                                            {
                                                tipString = App.LangMgr.GetResource("ErrorStr");
                                                PrireRaMessageBox.Show(msg, string.Empty, PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Error, title: tipString);
                                            }
                                        });
                                    });
                                }
                                break;
                            default:
                                break;
                        }
                    }, false));
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        public SoftwareSettingViewModel()
        {
            // One shared fallback for all six keys. Only LatlngFormat treats "D" as a meaningful
            // value; the PTZ and keyboard settings read it as "off".
            string defaultValue = "D";

            // GetAllCultureNames is lazy, and AddRange runs it here. DirectoryInfo.GetFiles throws
            // if the StringResource folder is missing, which would fail construction.
            CultureNames.AddRange(GetAllCultureNames());

            // Runs before _isInitingParam is raised. This does not matter, because only
            // OperationUIType checks that flag.
            SelectedCultureName = CultureNames.FirstOrDefault(x => x.Name == App.LangMgr.CurrentCultureName);

            _uiContext = SynchronizationContext.Current;

            _isInitingParam = true;

            SpeedUnitStr = ConfigHelper.ReadKeyValue("SpeedUnitStr", defaultValue);
            LatlngFormat = ConfigHelper.ReadKeyValue("LatlngFormat", defaultValue);
            EnabledPTZYawAutoMiddle = ConfigHelper.ReadKeyValue("EnabledPTZYawAutoMiddle", defaultValue);
            EnabledPTZPitchAutoMiddle = ConfigHelper.ReadKeyValue("EnabledPTZPitchAutoMiddle", defaultValue);
            OperationUIType = ConfigHelper.ReadKeyValue("OperationUIType", defaultValue);
            EnabledAutoVirtualKeyboard = ConfigHelper.ReadKeyValue("EnabledAutoVirtualKeyboard", defaultValue);
            // Needed because the setter updates TapTipHelper only when Set reports a change. If
            // the read value equals the field's current value, for example null, the setter would
            // skip it.
            TapTipHelper.IsEnabled = EnabledAutoVirtualKeyboard == "Y";

            _isInitingParam = false;

            // From here on, USB attach and detach messages update the DGPS port list, until
            // Dispose unregisters.
            base.MessengerInstance.Register<USBDriveStateChangedEventArgs>(this, OnComUnpluginOrPlugin);

            // Lets WPF bindings read the collection while another thread changes it, locking on
            // this instance.
            BindingOperations.EnableCollectionSynchronization(this.COMPortsForDGPSDevice, this);
        }

        /// <summary>
        /// 清理
        /// </summary>
        public void Dispose()
        {
            // Removes every messenger registration for this instance, including the USB handler,
            // so the messenger no longer calls into a discarded view model.
            base.MessengerInstance.Unregister(this);

            BindingOperations.DisableCollectionSynchronization(this.COMPortsForDGPSDevice);
        }

        /// <summary>
        /// The parameter shadows the ErrorCode property. Each listed code looks up a resource key
        /// with the same name, except NoRegistered, which uses "StillNoRegisterStr". If the
        /// resource is missing or is not a string, msg becomes null.
        /// </summary>
        private void HandleTheErrorCode(RegisterErrorCode ErrorCode, ref string msg)
        {
            switch (ErrorCode)
            {
                case RegisterErrorCode.InputNull: //param is null
                    msg = Application.Current.TryFindResource("InputNull") as string;
                    break;
                case RegisterErrorCode.InputError: //param is error
                    msg = Application.Current.TryFindResource("InputError") as string;
                    break;
                case RegisterErrorCode.HadUsed: //this register code had been used.
                    msg = Application.Current.TryFindResource("HadUsed") as string;
                    break;
                case RegisterErrorCode.NetworkError:
                    msg = Application.Current.TryFindResource("NetworkError") as string;
                    break;
                case RegisterErrorCode.PlatformVerificationFailed:
                    msg = Application.Current.TryFindResource("PlatformVerificationFailed") as string;
                    break;
                case RegisterErrorCode.UnknownExceptionFromPlatform:
                    msg = Application.Current.TryFindResource("UnknownExceptionFromPlatform") as string;
                    break;
                case RegisterErrorCode.UnRegisterFailed:
                    msg = Application.Current.TryFindResource("UnRegisterFailed") as string;
                    break;
                case RegisterErrorCode.NoRegistered:
                    msg = Application.Current.TryFindResource("StillNoRegisterStr") as string;
                    break;
                case RegisterErrorCode.InputExceeding32Bits:
                    msg = Application.Current.TryFindResource("InputExceeding32Bits") as string;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 在UI线程执行
        /// </summary>
        /// <param name="action"></param>
        /// <param name="isAsyncInvoke">是否异步执行,默认false</param>
        protected void RunOnUIThread(Action action, bool isAsyncInvoke = false)
        {
            // true posts the action and returns at once. false uses Send, which returns only after
            // the action has run on the target context.
            if (isAsyncInvoke)
            {
                // When the caller is not on the captured context, the action goes to _uiContext.
                // Otherwise the current context is used, which is the same object in that case.
                if (_uiContext != SynchronizationContext.Current)
                {
                    _uiContext.Post((e) =>
                    {
                        action();
                    }, null);
                }
                else
                {
                    SynchronizationContext.Current.Post((e) =>
                    {
                        action();
                    }, null);
                }
            }
            else
            {
                if (_uiContext != SynchronizationContext.Current)
                {
                    _uiContext.Send((e) =>
                    {
                        action();
                    }, null);
                }
                else
                {
                    SynchronizationContext.Current.Send((e) =>
                    {
                        action();
                    }, null);
                }
            }
        }

        private void ShowLoading(FrameworkElement element)
        {
            // The window is created only once, so later calls reuse the first owner even if a
            // different element is passed in.
            if (_registeringWin == null)
            {
                Window win = Window.GetWindow(element);
                // Moves up at most one level, so a dialog opened from a child window centers the
                // progress window over that child's owner.
                if (win.Owner != null)
                {
                    win = win.Owner;
                }
                _registeringWin = new RegisteringWin
                {
                    Owner = win,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
            }
        }

        /// <summary>
        /// Each *.xaml file name without its extension becomes the culture Name. For example,
        /// "en-US.xaml" gives Name "en-US". Title is the localized resource with that key, or the
        /// name itself when the lookup is empty.
        /// </summary>
        private IEnumerable<CultureItem> GetAllCultureNames()
        {
            string startupPath = AppDomain.CurrentDomain.BaseDirectory;
            var path = Path.Combine(startupPath, "StringResource");
            foreach (var item in new DirectoryInfo(path).GetFiles("*.xaml"))
            {
                var tempName = Path.GetFileNameWithoutExtension(item.Name);
                var title = App.LangMgr.GetResource(tempName);
                if (string.IsNullOrEmpty(title))
                {
                    title = tempName;
                }
                yield return new CultureItem
                {
                    Title = title,
                    Name = tempName
                };
            }
        }

        private void OnComUnpluginOrPlugin(USBDriveStateChangedEventArgs e)
        {
            // Only USB-to-serial devices are handled. Other device types are ignored.
            if (e.DeviceType == DeviceType.UsbToPort)
            {
                if (e.ChangedType == DeviceChangedType.Arrival)
                {
                    // The lookup prevents duplicates. If "COM3" arrives twice, it is listed once
                    // and selected both times.
                    string name = COMPortsForDGPSDevice.FirstOrDefault(x => x == e.Name);
                    if (name == null)
                    {
                        name = e.Name;
                        COMPortsForDGPSDevice.Add(name);
                    }
                    // An arriving port always becomes the selected DGPS port, replacing any
                    // earlier choice.
                    SelectedCOMPortForDGPS = name;
                }
                else
                {
                    // Any change type other than Arrival removes the port by name. Removing a name
                    // that is not listed does nothing, and SelectedCOMPortForDGPS is left
                    // unchanged even if it named the removed port.
                    COMPortsForDGPSDevice.Remove(e.Name);
                }
            }
        }
    }
}
