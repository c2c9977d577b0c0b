/*
 * Exposes two light commands that each send an eight-byte payload through the selected copter's
 * GetCANDataAsync, but only when that copter is an EHCopter. Each command first checks the
 * selection. It then raises IsSendingCommand, awaits the send and clears the flag in a finally
 * block. Both commands are built lazily on first access and reused afterwards.
 */
using PrireRa.Copters;
using System;
using System.Text;
using System.Threading;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 探照灯控制界面ViewModel
    /// </summary>
    public class SearchlightControlViewModel : PTZAsAllStatusSupportedControlViewModelBase
    {
        /// <summary>
        /// 探照灯SN码
        /// </summary>
        private const string SNCode = "G8";

        /// <summary>
        /// 是否有指令等待返回
        /// </summary>
        private bool _IsSendingCommand;
        /// <summary>
        /// 是否有指令等待返回
        /// </summary>
        public bool IsSendingCommand
        {
            get { return _IsSendingCommand; }
            set { Set(() => IsSendingCommand, ref _IsSendingCommand, value); }
        }

        /// <summary>
        /// 开灯命令
        /// </summary>
        public ICommand TurnOnLightCommand
        {
            get
            {
                // The null-coalescing assignment builds the RelayCommand only on the first get, so
                // later reads return the same instance.
                return _TurnOnLightCommand = _TurnOnLightCommand ?? new GalaSoft.MvvmLight.Command.RelayCommand(async () =>
                {
                    if (this.SelectedCopterModel is null)
                    {
                        return;
                    }

                    // GetCANDataAsync is called on the EHCopter type, so a selected copter of any
                    // other type makes the command return without sending.
                    if ((this.SelectedCopterModel.Copter is EHCopter ehuav) is false)
                    {
                        return;
                    }

                    // The flag is raised before the await and cleared in finally, so it covers the
                    // whole send, including the wait.
                    this.IsSendingCommand = true;

                    try
                    {
                        // SNCode has two ASCII characters, so indexes 0 and 1 are valid; a shorter
                        // SNCode would throw inside the try.
                        byte[] snCodeBytes = Encoding.ASCII.GetBytes(SNCode);
                        // Byte 3 is 0x01 here and 0x00 in the off payload. The last two bytes are
                        // the SN code in ASCII: 'G' gives 0x47 and '8' gives 0x38.
                        byte[] dataTurnOn = new byte[] { 0x00, 0x00, 0x00, 0x01, 0x00, 0x00, snCodeBytes[0], snCodeBytes[1] };

                        await ehuav.GetCANDataAsync(0x70, dataTurnOn, dataTurnOn.Length, 5000);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Runs whether the send completes or throws, so the flag cannot stay set.
                        this.IsSendingCommand = false;
                    }

                });
            }
        }
        /// <summary>
        /// Backing field for the lazily created command; it stays null until the getter first runs.
        /// </summary>
        private ICommand _TurnOnLightCommand;
        /// <summary>
        /// 关灯命令
        /// </summary>
        public ICommand TurnOffLightCommand
        {
            get
            {
                return _TurnOffLightCommand = _TurnOffLightCommand ?? new GalaSoft.MvvmLight.Command.RelayCommand(async () =>
                {
                    if (this.SelectedCopterModel is null)
                    {
                        return;
                    }

                    if ((this.SelectedCopterModel.Copter is EHCopter ehuav) is false)
                    {
                        return;
                    }

                    this.IsSendingCommand = true;

                    try
                    {
                        byte[] snCodeBytes = Encoding.ASCII.GetBytes(SNCode);
                        // Identical to the on payload except byte 3, which is 0x00.
                        byte[] dataTurnOff = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, snCodeBytes[0], snCodeBytes[1] };

                        await ehuav.GetCANDataAsync(0x70, dataTurnOff, dataTurnOff.Length, 5000);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        this.IsSendingCommand = false;
                    }
                });
            }
        }
        /// <summary>
        /// Backing field for the lazily created turn-off command.
        /// </summary>
        private ICommand _TurnOffLightCommand;

        /// <summary>
        /// ViewModel构造器
        /// </summary>
        /// <param name="uiContext"></param>
        /// <param name="loadDevice"></param>
        public SearchlightControlViewModel(SynchronizationContext uiContext, EHCopter.LoadDevice loadDevice)
            : base(uiContext, loadDevice)
        {
        }
    }
}
