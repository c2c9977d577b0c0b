/*
 * Opens and then closes a copter's cast warehouse by sending CAN frames. The command handler
 * guards against overlapping runs with IsInOperation. It then sends five open frames 100 ms apart,
 * waits 500 ms, and sends five close frames the same way. DoCastWarehouseAsync builds each frame.
 */
using System.Threading;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    using System;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using PrireRa.Copters;
    using GalaSoft.MvvmLight.Command;


    /// <summary>
    /// 开仓、关仓控制ViewModel
    /// </summary>
    public class CastWarehouseControlViewModel : SYLANEXZoomCameraControlViewModel
    {
        #region Private Fields

        /// <summary>
        /// True for the whole open-then-close sequence, so a second command invocation is ignored
        /// until it ends.
        /// </summary>
        private bool _IsInOperation;

        private ICommand _OpenTheGateCommand;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// 表示是否正在操作
        /// </summary>
        public bool IsInOperation
        {
            get
            {
                return this._IsInOperation;
            }

            set
            {
                this.Set("IsInOperation", ref this._IsInOperation, value);
            }
        }

        /// <summary>
        /// 开仓命令
        /// </summary>
        public ICommand OpenTheGateCommand
        {
            get
            {
                // Created lazily on first access and then reused.
                return this._OpenTheGateCommand ?? (this._OpenTheGateCommand = new RelayCommand(this.OpenTheGateCommandExecute));
            }
        }

        #endregion Public Properties

        #region Constructors and Destructors

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="uiContext">UI上下文</param>
        /// <param name="loadDevice">负载</param>
        public CastWarehouseControlViewModel(SynchronizationContext uiContext, EHCopter.LoadDevice loadDevice)
            : base(uiContext, loadDevice)
        {

        }

        #endregion Constructors and Destructors

        #region Public Methods

        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion Public Methods

        #region Private Methods

        private async void OpenTheGateCommandExecute()
        {
            var copter = this.SelectedCopterModel.Copter as EHCopter;
            // Does nothing if the selected copter is not an EHCopter or a run is still in
            // progress, so repeated clicks cannot interleave frames.
            if (copter != null && !this.IsInOperation)
            {
                this.IsInOperation = true;

                try
                {
                    // With the delays, one run lasts at least 5×100 + 500 + 5×100 = 1500 ms plus
                    // send time.
                    for (int i = 0; i < 5; i++)
                    {
                        await this.DoCastWarehouseAsync(copter, true);
                        await Task.Delay(100);
                    }

                    await Task.Delay(500);

                    for (int i = 0; i < 5; i++)
                    {
                        await this.DoCastWarehouseAsync(copter, false);
                        await Task.Delay(100);
                    }
                }
                finally
                {
                    // Cleared in finally so a failed send does not leave the command blocked.
                    this.IsInOperation = false;
                }
            }
        }

        private async Task DoCastWarehouseAsync(EHCopter ehCopter, bool isOpen)
        {
            var wZ = "TR";
            byte[] tempStrBytes = System.Text.Encoding.ASCII.GetBytes(wZ);
            // Only the fourth byte varies: 0x01 for open, 0x00 for close. The last two bytes are
            // the ASCII codes of wZ.
            byte[] data = new byte[] { 0x06, 0x00, 0x00, (byte)(isOpen ? 0x01 : 0x00), 0x00, 0x01, tempStrBytes[0], tempStrBytes[1] };
            // Sends the 8-byte frame, passing its length and the fixed arguments 112 and 0.
            await ehCopter.GetCANDataAsync(112, data, data.Length, 0);
        }

        #endregion Private Methods
    }
}
