/*
 * Backs a modal dialog that collects a device registration code and a terminal device ID.
 * SubmitCommand closes the hosting window as accepted, and CancelCommand closes it without setting
 * a result.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// Ucloud视频组件信息
    /// </summary>
    public class UCloudSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// 设备注册码
        /// </summary>
        private string _DroneRegId;
        public string DroneRegId
        {
            get { return _DroneRegId; }
            // Plain field store with no PropertyChanged, so a value set from code is not announced
            // to the view.
            set { _DroneRegId = value; }
        }
        /// <summary>
        /// 终端设备ID
        /// </summary>
        private string _FlightDeviceId;
        public string FlightDeviceId
        {
            get { return _FlightDeviceId; }
            set { _FlightDeviceId = value; }
        }


        #region 命令
        private ICommand _SubmitCommand;
        public ICommand SubmitCommand
        {
            get
            {
                // Created once and cached. The parameter is an element in the dialog, whose window
                // is looked up.
                return _SubmitCommand = _SubmitCommand ?? new RelayCommand<UIElement>(e => {
                    var window = Window.GetWindow(e);
                    if (window != null)
                    {
                        // Setting DialogResult to true makes ShowDialog return true. Cancel leaves
                        // it unset, so ShowDialog returns false.
                        window.DialogResult = true;
                        window.Close();
                    }
                });
            }
        }
        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return _CancelCommand = _CancelCommand ?? new RelayCommand<UIElement>(e => {
                    var window = Window.GetWindow(e);
                    if (window != null)
                    {
                        window.Close();
                    }
                });
            }
        }
        #endregion
    }
}
