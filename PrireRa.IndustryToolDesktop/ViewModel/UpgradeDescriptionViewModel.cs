/*
 * Backs a firmware upgrade prompt: the opener fills in Description and NewVersion for display.
 * Each of the two buttons closes the hosting window, with DialogResult false for ignore and true
 * for upgrade, and the ShowDialog caller reads that result to decide whether to upgrade.
 */
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// “固件升级说明”页面的 viewModel。
    /// </summary>
    public class UpgradeDescriptionViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        string _Description;
        /// <summary>
        /// 升级说明
        /// </summary>
        public string Description
        {
            get => _Description;
            set => Set(ref _Description, value);
        }

        string _NewVersion;
        /// <summary>
        /// 新版本号
        /// </summary>
        public string NewVersion
        {
            get => _NewVersion;
            set => Set(ref _NewVersion, value);
        }


        /// <summary>
        /// Created on first access and cached; the command parameter is an element inside the
        /// prompt window.
        /// </summary>
        ICommand _CancelCommand;
        /// <summary>
        /// “忽略”按钮命令
        /// </summary>
        public ICommand CancelCommand 
            => _CancelCommand ??= new GalaSoft.MvvmLight.Command.RelayCommand<UIElement>(
                e=>
                {
                    // GetWindow returns null when the element is not hosted in a window, and in
                    // that case the command does nothing.
                    Window win = Window.GetWindow(e);
                    if (win != null)
                    {
                        win.DialogResult = false;
                        win.Close();
                    }
                });


        ICommand _OKCommand;
        /// <summary>
        /// “升级”按钮命令
        /// </summary>
        public ICommand OKCommand 
            => _OKCommand ??= new GalaSoft.MvvmLight.Command.RelayCommand<UIElement>(
                e =>
                {
                    Window win = Window.GetWindow(e);
                    if (win != null)
                    {
                        // A true DialogResult is what the caller takes as the user choosing to
                        // upgrade.
                        win.DialogResult = true;
                        win.Close();
                    }
                });
    }
}
