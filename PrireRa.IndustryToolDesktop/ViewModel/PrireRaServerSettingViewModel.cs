/*
 * Backs a modal dialog that collects an account and a password. The view writes both strings, and
 * the two commands close the window hosting the dialog, with submit marking it accepted and cancel
 * not.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// EHang赛道视频服务器账号信息
    /// </summary>
    public class PrireRaServerSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// 账号
        /// </summary>
        private string _account;
        public string Account
        {
            get { return _account; }
            // Stores the value without raising PropertyChanged, so a value assigned from code is
            // not announced to the view.
            set { _account = value; }
        }
        /// <summary>
        /// 密码
        /// </summary>
        private string _password;
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }
        private ICommand _submitCommand;
        public ICommand SubmitCommand
        {
            get
            {
                // Created once on first read and then cached. The command parameter is an element
                // inside the dialog, used to find its window.
                return _submitCommand = _submitCommand ?? new RelayCommand<UIElement>(e =>
                {
                    var window = Window.GetWindow(e);
                    if(window != null)
                    {
                        // Setting DialogResult to true makes ShowDialog return true, which is how
                        // the caller tells submit from cancel.
                        window.DialogResult=true;
                        window.Close();
                    }
                });
            }
        }
        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand = _cancelCommand ?? new RelayCommand<UIElement>(e =>
                {
                    var window = Window.GetWindow(e);
                    if(window != null)
                    {
                        window.Close();
                    }
                });
            }
        }

    }
}
