/*
 * Abstract WPF view-model base for load-device control panels. It keeps bindable state through
 * MvvmLight's Set, and it listens for culture-change messages from construction until Dispose. It
 * runs the ball-camera calibration flow: a confirmation dialog leads to a calibrating dialog. That
 * dialog's Loaded handler awaits the copter's calibration and then closes itself, and a shared
 * flag blocks manual closing while the calibration is still running. Static and instance helpers
 * cover struct marshalling, firmware version agreement, UI-thread dispatch and device IP
 * derivation.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using PrireRa.Copters;
using static PrireRa.Copters.EHCopter;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.IndustryToolDesktop.Views.AlertView;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Derived classes can override TryInit, Dispose, OnLocalCultureChanged and
    /// ComfrimCalibrateCommand; the constructor needs the UI SynchronizationContext that
    /// RunOnUIThread depends on.
    /// </summary>
    public abstract class LoadControlViewModelBase : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// 相关的资源名字, 比如有 加载系统相关的资源字典。

        /// </summary>
        public string ResourceKeyForName


        {


            // Plain auto-property: unlike the other properties it raises no PropertyChanged, so
            // bindings will not see later assignments.
            get;


            set;


        }
        string _LocalCulture;

        public string LocalCulture
        {
            get { return _LocalCulture; }
            // Set raises PropertyChanged only when the new value differs from the stored one;
            // OnLocalCultureChanged feeds this property.
            set { Set(() => LocalCulture, ref _LocalCulture, value); }
        }




        bool _IsEnabled;


        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set { Set(() => IsEnabled, ref _IsEnabled, value); }
        }




        /// <summary>    
        /// 获取或设置值，指示是否允许启用副通道    
        /// </summary>    
       

        bool _IsAllowedEnabledSecondaryChannel;


        public bool IsAllowedEnabledSecondaryChannel
        {
            get { return _IsAllowedEnabledSecondaryChannel; }
            set { Set(() => IsAllowedEnabledSecondaryChannel, ref _IsAllowedEnabledSecondaryChannel, value); }
        }




        bool _IsBuffering;


        public bool IsBuffering
        {
            get { return _IsBuffering; }
            set { Set(() => IsBuffering, ref _IsBuffering, value); }
        }




        CopterModel _SelectedCopterModel;


        public CopterModel SelectedCopterModel
        {
            get { return _SelectedCopterModel; }
            set { Set(() => SelectedCopterModel, ref _SelectedCopterModel, value); }
        }
        #endregion

        #region  字段
        /// <summary>
        /// 当前萤幕的 UI 線程。
        /// </summary>
        protected SynchronizationContext _uiContext;

        protected byte _ipLastNum;
        #endregion
        /// <summary>
        /// 是否禁止关闭标定视图。
        /// </summary>
        protected bool _forbinToCloseCabWin = false;
        #region CTOR
        /// <summary>
        /// The message registration made here stays active until Dispose unregisters this
        /// recipient.
        /// </summary>
        public LoadControlViewModelBase(SynchronizationContext uiContext, LoadDevice loadDevice)
        {

            this._uiContext = uiContext;
            this.LoadDevice = loadDevice;
            this.MessengerInstance.Register<LocalCultureChangedMvvmMsg>(this, OnLocalCultureChanged);
        }
        #endregion
        /// <summary>
        /// 装载设备。
        /// </summary>
        public LoadDevice LoadDevice { get; protected set; }
        /// <summary>
        /// 发送APP视频流到 Udp 于所连接的飞机上, 实现了 副畅通道的 视频传输。
        /// </summary>
        public UdpSenderBase UdpSender { get; protected set; }

        #region 方法
        protected byte? _lastBytes;
        /// <summary>
        /// The base implementation reports success without using either argument.
        /// </summary>
        public virtual async Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {

            return true;
        }

        public virtual void Dispose()
        {
            // UdpSender may never have been assigned, hence the null-conditional call; all message
            // registrations for this instance are then removed.
            UdpSender?.Disconnect();
            this.MessengerInstance.Unregister(this);
        }
        /// <summary>
        /// 检查飞机是否已经连接到了 外网服务器。
        /// </summary>
        /// <returns></returns>
        protected bool IsConnectedExtranetServer(CopterModel copterModel, out ServiceNode serviceNode)
        {
            //设备连接信息 中的 PublicIP
            var publicIP = copterModel.ConnectParam;
            //当前选择的服务节点
            var selectServiceNode = SimpleIoc.Default.GetInstance<ServiceConfigDataSourceViewModel>().SelectedConfig;

            // The copter counts as connected to the external server only when its ConnectParam
            // text equals the selected node's ExtranetServer text; the node comes from the view
            // model held in SimpleIoc.
            ServiceNode curServiceNode;
            string lastPublicIP;

            if (selectServiceNode != null)
            {
                // "-" stands in for a missing server, so a copter whose ConnectParam is null never
                // matches an absent or empty selection.
                lastPublicIP = selectServiceNode.ExtranetServer ?? "-";
                curServiceNode = selectServiceNode;
            }
            else
            {
                lastPublicIP = "-";
                curServiceNode = null;
            }

            // The out value is the selected node even when the comparison below fails, and null
            // when nothing is selected.
            serviceNode = curServiceNode;

            return publicIP == lastPublicIP;
        }

        /// <summary>
        /// 显示标定中的视图。
        /// </summary>
        /// <param name="winParent"></param>
        protected void ShowCalibratingView(Window winParent)
        {
            // The view shares this view model as its DataContext, so it binds to the same state
            // the panel uses.
            var bcview = new BaCmrCalibretingView
            {
                DataContext = this
            };

            var w = new WinCommon4
            {
                Owner = winParent,
                Content = bcview,
                Icon = winParent.Icon,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ResizeMode = ResizeMode.NoResize,
                Width = 440,
                SizeToContent = SizeToContent.Height
            };
            // Handlers must be attached before ShowDialog, which blocks until the window closes;
            // Loaded is what starts the calibration.
            w.Loaded += CalibratingWin_Loaded;
            w.Closing += CalibratingWin_Closing;
            w.ShowDialog();
            w.Loaded -= CalibratingWin_Loaded;
            w.Closing -= CalibratingWin_Closing;

            // Clearing DataContext and Content after the modal loop ends drops the window's
            // bindings to this view model.
            bcview.DataContext = null;
            w.Content = null;
        }

        private async void CalibratingWin_Loaded(object sender, RoutedEventArgs e)
        {
            var w = sender as Window;

            if (w != null)
            {
                // Set before awaiting, so CalibratingWin_Closing cancels any close request while
                // calibration runs.
                _forbinToCloseCabWin = true;

                // SelectedCopterModel must be set here; only an EHCopter is calibrated, and any
                // other copter makes the window close at once.
                var copter = SelectedCopterModel.Copter as EHCopter;

                if (copter != null)
                {
                    var isCalibratedOk =
                        await copter.CalibrateBallPTZ(LoadDevice.IsTransferred);

                    // The flag is cleared just before Close so the Closing handler lets this close
                    // through; any exception from Close is ignored so the result message still
                    // appears.
                    try
                    {
                        _forbinToCloseCabWin = false;
                        w.Close();
                    }
                    catch
                    {
                        // ignored
                    }

                    // Success shows an information box. Failure asks Yes/No, and Yes opens a fresh
                    // calibrating window under the same owner.
                    if (isCalibratedOk)
                    {
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("RESID_BallCameraCalibrateOKDesc"),
                            App.LangMgr.GetResource("RESID_BallCameraCalibrateCaption"),
                            PrireraMessageBoxButton.Close, PrireraMessageBoxImage.OK, null,
                            App.LangMgr.GetResource("RESID_BallCameraCalibrateCaption"));
                    }
                    else if (PrireRaMessageBox.Show(App.LangMgr.GetResource("RESID_BallCameraCalibrateFailed"),
                                 App.LangMgr.GetResource("RESID_BallCameraCalibrateCaption"),
                                 PrireraMessageBoxButton.YesNo,
                                 PrireraMessageBoxImage.Error, null,
                                 App.LangMgr.GetResource("RESID_BallCameraCalibrateCaption"),
                                 App.LangMgr.GetResource("RESID_PrireraContinueCalibrate"),
                                 App.LangMgr.GetResource("RESID_PrireraCanelCalibrate")) is MessageBoxResult.Yes)
                    {
                        // This nests a new modal dialog inside this handler, so each retry adds
                        // one level of nesting until a calibration succeeds or the user answers
                        // No.
                        ShowCalibratingView(w.Owner);
                    }
                }
                else
                {
                    _forbinToCloseCabWin = false;
                    w.Close();
                }
            }
        }

        private void CalibratingWin_Closing(object sender, CancelEventArgs e)
        {
            // Cancel mirrors the flag: true during calibration, false once the Loaded handler is
            // about to close the window itself.
            e.Cancel = _forbinToCloseCabWin;
        }

        #region    帮助方法
        /// <summary>
        /// 从字节转换为结构化对象。
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="strcutType"></param>
        /// <returns></returns>
        protected static object BytesToStruct(byte[] bytes, Type strcutType)
        {
            // Exactly SizeOf bytes are copied from the start of the array. For an 8-byte struct
            // and a 12-byte array, the last 4 bytes are ignored; an array shorter than the struct
            // makes Marshal.Copy throw.
            int size = Marshal.SizeOf(strcutType);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(bytes, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, strcutType);
            }
            finally
            {
                // Runs in finally so the unmanaged buffer is released even when the copy or the
                // marshalling throws.
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// 将结构体转换为字节数组。
        /// </summary>
        /// <param name="structObj">要转换的结构体。</param>
        /// <returns>转换后的byte[]</returns>
        protected static byte[] StructToBytes(object structObj)
        {

            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];
            IntPtr structPtr = Marshal.AllocHGlobal(size);

            // fDeleteOld is false because the freshly allocated buffer holds no earlier structure
            // whose references would need releasing.
            Marshal.StructureToPtr(structObj, structPtr, false);
            Marshal.Copy(structPtr, bytes, 0, size);
            Marshal.FreeHGlobal(structPtr);
            return bytes;
        }
        #endregion




        #region 帮助方法

        /// <summary>
        /// 把固件版本号划分 大, 中, 小 各个单元。
        /// </summary>
        /// <param name="loadDevice"></param>
        /// <param name="major"></param>
        /// <param name="minor"></param>
        /// <param name="third"></param>
        /// <returns></returns>
        protected static bool SplitFirmwareVersion(LoadDevice loadDevice, out int major, out int minor, out int third)
        {
            // Outputs start at zero; when false is returned after the first entry parsed, they
            // still hold that entry's numbers.
            major = minor = third = 0;

            // A null device or an empty list gives false, because the lifted comparison with null
            // yields false.
            if (loadDevice?.SubFirmwareVersions.Count > 0)
            {
                for (var i = 0; i < loadDevice.SubFirmwareVersions.Count; i++)
                {
                    var subStrs = loadDevice.SubFirmwareVersions[i]?.FirmwareVersion?.Split('.');

                    if (subStrs != null && subStrs.Length >= 3)
                    {
                        if (int.TryParse(subStrs[0], out var iMajor)
                            && int.TryParse(subStrs[1], out var iMinor)
                            && int.TryParse(subStrs[2], out var iThird))
                        {
                            // The first entry sets the reference and every later entry must equal
                            // it: ["2.1.0","2.1.0"] gives true with 2, 1, 0, while
                            // ["2.1.0","2.1.1"] gives false. If entry 0 fails to parse, later
                            // entries are compared against 0.0.0.
                            if (i == 0)
                            {
                                major = iMajor;
                                minor = iMinor;
                                third = iThird;
                            }
                            else if (major != iMajor || minor != iMinor || third != iThird)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }


        /// <summary>
        /// 在UI线程上执行当前操作。
        /// </summary>
        /// <param name="action"></param>
        /// <param name="isAsyncInvoke">是否异步调用。</param>
        protected void RunOnUIThread(Action action, bool isAsyncInvoke = false)
        {
            // Post queues the action and returns at once; Send blocks the caller until the action
            // has run on the UI context.
            if (isAsyncInvoke)
            {
                _uiContext.Post(e => { action(); }, null);

            }
            else
            {
                _uiContext.Send(e => { action(); }, null);
            }
        }



        /// <summary>
        /// 生成一个 飞机的 IP 的前缀。
        /// </summary>
        /// <param name="copterModel">飞机模型。</param>
        /// <param name="lanIPLastNum">想要生成的 飞机的 IP 的前缀 的 IP 尾码</param>
        /// <param name="ipOut">输出 飞机 的 IP 的前缀。</param>
        /// <returns></returns>
        protected static bool TryGetDevicePreIP(CopterModel copterModel, byte lanIPLastNum, out string ipOut)
        {
            // A FakeCopter always gets 192.168.99.N. Otherwise the host part of ConnectParam must
            // be a valid IP: addresses in 192.168.99 get their last octet replaced, and others are
            // returned unchanged.
            ipOut = null;

            if (copterModel != null)
            {
                if (copterModel.Copter is FakeCopter)
                {
                    ipOut = $"192.168.99.{lanIPLastNum}";
                    return true;
                }


                // Split always yields at least one element, so this is the text before the first
                // colon, or the whole string when there is no colon.
                var ip = copterModel.ConnectParam?.Split(':')?.FirstOrDefault();
                if (string.IsNullOrEmpty(ip) || !IpCheckHelper.IsIpString(ip))
                {
                    return false;
                }

                ipOut = ip.StartsWith("192.168.99") ? $@"{"192.168.99"}.{lanIPLastNum}" : ip;
                return true;
            }


            return false;
        }

        protected virtual void OnLocalCultureChanged(LocalCultureChangedMvvmMsg e)
        {

            // Assigning through the property raises PropertyChanged, so culture-dependent bindings
            // refresh.
            this.LocalCulture = e.CultrueName;

        }
        #endregion

        #endregion

        #region Commands

        protected ICommand _ComfrimCalibrateCommand;
        public virtual ICommand ComfrimCalibrateCommand
        {
            get
            {
                // The command is created once and cached; its parameter is the element that
                // invoked it, used to find the hosting window.
                return _ComfrimCalibrateCommand ?? (_ComfrimCalibrateCommand = new RelayCommand<UIElement>((e) =>
                {
                    var winParent = Window.GetWindow(e);
                    // Moving up to the owner means the dialogs are parented to the window that
                    // owns the dialog hosting the button, rather than to that dialog itself.
                    if (winParent.Owner != null)
                    {
                        winParent = winParent.Owner;
                    }

                    var bcview = new BallCameraCalibrateView
                    {
                        DataContext = this
                    };
                    var w = new WinCommon4
                    {
                        Owner = winParent,
                        Content = bcview,
                        Icon = winParent.Icon,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        ResizeMode = ResizeMode.NoResize,
                        Width = 440,
                        SizeToContent = SizeToContent.Height
                    };
                    // ShowDialog returns true only when the confirm view sets DialogResult to
                    // true; false or null leaves the device untouched.
                    var bIsComfrim = w.ShowDialog();
                    bcview.DataContext = null;
                    w.Content = null;

                    if (bIsComfrim == true)
                    {
                        // Calibration starts only after the confirmation window has fully closed
                        // and its bindings have been cleared.
                        ShowCalibratingView(winParent);
                    }
                }, false));
            }
        }
        #endregion
    }
}
