/*
 * Login form code-behind that, once the layout has loaded, puts keyboard focus on the first empty
 * credential field.
 */
using PrireRa.IndustryToolDesktop.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
            // Deferred to Loaded priority so bound text is present and the controls can accept
            // focus.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                // Username wins first; if both fields are filled, focus is left alone.
                if (string.IsNullOrEmpty(TbUsername.Text))
                {
                    TbUsername.Focus();
                }
                else if (string.IsNullOrEmpty(PbPassword.Password))
                {
                    PbPassword.Focus();
                }
            }));
        }
    }
}
