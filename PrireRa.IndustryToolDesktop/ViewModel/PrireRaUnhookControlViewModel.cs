/*
 * Lets the user release or lock a load device on an EHCopter by sending 8-byte CAN frames through
 * GetCANDataAsync, and shows the device's reported state. TryInit queries that state once. Both
 * commands send the same frame, with byte 3 set to 0 for unhook or 1 for lock on. If an earlier
 * query got a valid reply, a command also disables the control, waits 500 ms and queries the state
 * again. The second class only forwards its constructor.
 */
using PrireRa.Copters;
using PrireRa.ImageControl;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class PrireRaUnhookControlViewModel : LoadControlViewModelBase
    {
        #region Property
        /// <summary>
        /// Set only from a valid state reply: true when reply byte 3 is 0.
        /// </summary>
        private bool _IsUnhooked = false;
        public bool IsUnhooked
        {
            get { return this._IsUnhooked; }
            set { base.Set(nameof(IsUnhooked), ref _IsUnhooked, value); }
        }

        /// <summary>
        /// Becomes true on the first valid state reply and is never set back to false here. It
        /// decides whether a command waits and re-reads the state or only sends the frame.
        /// </summary>
        private bool _IsSupportedStateFeedBack = false;
        public bool IsSupportedStateFeedBack
        {
            get { return this._IsSupportedStateFeedBack; }
            set { base.Set(nameof(IsSupportedStateFeedBack), ref _IsSupportedStateFeedBack, value); }
        }

        private bool _IsRequesting = false;
        public bool IsRequesting
        {
            get { return this._IsRequesting; }
            // True only while a confirmed command round trip is running.
            protected set { base.Set(nameof(IsRequesting), ref _IsRequesting, value); }
        }

        #endregion
        #region Command

        private ICommand _UnhookCommand;
        public ICommand UnhookCommand
        {
            // Built on first access, so every later get returns the same RelayCommand.
            get { return _UnhookCommand ?? (_UnhookCommand = new RelayCommand(Unhook_Execute)); }
        }
        private ICommand _LockOnCommand;
        public ICommand LockOnCommand
        {
            get { return _LockOnCommand ?? (_LockOnCommand = new RelayCommand(LockOn_Execute)); }
        }

        #endregion


        public PrireRaUnhookControlViewModel(SynchronizationContext uiContext, Copters.EHCopter.LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
        }

        /// <summary>
        /// Returns true even when the copter is not an EHCopter or the query gets no reply. It
        /// returns false only when an exception escapes, and in that case IsEnabled stays false.
        /// </summary>
        public override async Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            try
            {
                if (copterModel != null)
                {
                    var copter = copterModel.Copter as PrireRa.Copters.EHCopter;
                    if (copter != null)
                    {
                        this.IsEnabled = false;
                        await TryGetUnhookStateAsync(copter);
                        this.IsEnabled = true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 锁定关闭动作（0表示关闭动作，1表示锁定动作）
        /// </summary>
        private async Task<byte[]> DoUnhookCmdAsync(PrireRa.Copters.EHCopter ehCopter, byte byte3 = 0)
        {
            // Differs from the query frame only in byte 1, which is 0 here and 1 there, and in
            // byte 3, which carries the action.
            byte[] byte4_11_data = new byte[8] { 0x00, 0x00, 0x04, byte3, 0x00, 0x00, 0x47, 0x54 };
            byte translation_byte = 0x70;
            // The reply is returned, but both callers ignore it and learn the state through a
            // separate query.
            var byte7_14_data = await ehCopter.GetCANDataAsync(translation_byte, byte4_11_data, byte4_11_data.Length);
            return byte7_14_data;
        }

        /// <summary>
        /// 获取脱钩锁定状态
        /// </summary>
        private async Task<bool> TryGetUnhookStateAsync(PrireRa.Copters.EHCopter ehCopter)
        {
            byte[] byte4_11_data = new byte[8] { 0x00, 0x01, 0x04, 0x00, 0x00, 0x00, 0x47, 0x54 };
            byte translation_byte = 0x70;
            // Up to three attempts, each passing length 8 and 2000 to GetCANDataAsync; the first
            // valid reply ends the loop.
            for (int i = 0; i < 3; i++)
            {
                var byte7_14_data = await ehCopter.GetCANDataAsync(translation_byte, byte4_11_data, 8, 2000);
                if (byte7_14_data != null)
                {
                    // A reply counts only if it echoes 0x70 at index 0 and repeats frame bytes 1
                    // and 2 (values 1 and 4) at indexes 1 and 2.
                    if (byte7_14_data[0] == 0x70 && byte7_14_data[1] == 1 && byte7_14_data[2] == 4)
                    {
                        this.IsSupportedStateFeedBack = true;
                        // Example: reply {0x70, 1, 4, 0, ...} sets IsUnhooked to true, while
                        // {0x70, 1, 4, 1, ...} sets it to false.
                        this.IsUnhooked = byte7_14_data[3] == 0 ? true : false;
                        return true;
                    }
                }
            }
            // After three null or non-matching replies, both properties keep their earlier values.
            return false;
        }

        private async void Unhook_Execute()
        {
            // The frame is sent only when the user answers Yes to the localized prompt.
            if (PrireRaMessageBox.Show(App.LangMgr.GetResource("key_control_unhook_ask"), string.Empty, PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question, owner: null) == System.Windows.MessageBoxResult.Yes)
            {
                var copterModel = this.SelectedCopterModel;
                if (copterModel != null)
                {
                    var copter = copterModel.Copter as PrireRa.Copters.EHCopter;
                    if (copter != null)
                    {
                        if (this.IsSupportedStateFeedBack)
                        {
                            this.IsEnabled = false;
                            this.IsRequesting = true;
                            await DoUnhookCmdAsync(copter,0);
                            // Waits 500 ms between the command and the read-back query.
                            await Task.Delay(500);
                            await TryGetUnhookStateAsync(copter);
                            this.IsEnabled = true;
                            this.IsRequesting = false;
                        }
                        else
                        {
                            // No wait and no re-query, so IsUnhooked and IsEnabled stay unchanged.
                            await DoUnhookCmdAsync(copter,0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like Unhook_Execute but sends 1 and shows no confirmation prompt.
        /// </summary>
        private async void LockOn_Execute()
        {
            var copterModel = this.SelectedCopterModel;
            if (copterModel != null)
            {
                var copter = copterModel.Copter as PrireRa.Copters.EHCopter;
                if (copter != null)
                {
                    if (this.IsSupportedStateFeedBack)
                    {
                        this.IsEnabled = false;
                        this.IsRequesting = true;
                        await DoUnhookCmdAsync(copter, 1);
                        await Task.Delay(500);
                        await TryGetUnhookStateAsync(copter);
                        this.IsEnabled = true;
                        this.IsRequesting = false;
                    }
                    else
                    {
                        await DoUnhookCmdAsync(copter, 1);
                    }
                }
            }
        }



    }



    /// <summary>
    /// 相机变焦和云台带360度云台
    /// </summary>
    public class SYLANEXZoomCameraWith360PTZControlViewModel : SYLANEXZoomCameraControlViewModel
    {
        /// <summary>
        /// Adds nothing to the base view model.
        /// </summary>
        public SYLANEXZoomCameraWith360PTZControlViewModel(SynchronizationContext uiContext, PrireRa.Copters.EHCopter.LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
        }




    }
}
