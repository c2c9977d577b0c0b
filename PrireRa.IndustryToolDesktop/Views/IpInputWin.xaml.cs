/*
 * Dialog window that collects an IP text and a port, binds its XAML to its own properties, and
 * reports the user's choice through DialogResult. OK sets the result to true, while Cancel and the
 * close button set it to false, and each then closes the window. Keyboard focus on TBIP turns
 * IsEnabledVirtualKeyboard on and off. Closing unhooks the Loaded handler and drops the
 * self-binding.
 */
using GalaSoft.MvvmLight.Command;
using System.ComponentModel;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// IpInputWin.xaml 的交互逻辑
    /// </summary>
    public partial class IpInputWin : INotifyPropertyChanged
    {
        public IpInputWin()
        {

            InitializeComponent();
            Loaded += IpInputWin_Loaded;

            // Binds the view to this instance, so XAML paths such as Text and Port resolve to the
            // properties below.
            DataContext = this;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Detaches the load handler and clears DataContext so bindings stop pointing at this
            // window once it closes.
            Loaded -= IpInputWin_Loaded;
            DataContext = null;
        }
 
        private void IpInputWin_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Puts the caret in TBIP as soon as the window is shown, so entry can start without a
            // click.
            TBIP.Focus();
        }

        void CloseBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // WPF allows DialogResult to be set only on a window opened with ShowDialog, and
            // throws InvalidOperationException otherwise.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// property change event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #region properties

        private string _Text;

        public string Text
        {
            get => _Text;
            // Raises PropertyChanged on every assignment, even when the value is unchanged, as do
            // the other setters here.
            set
            {
                _Text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        private int _Port;

        public int Port
        {
            get => _Port;
            set
            {
                _Port = value;
                OnPropertyChanged(nameof(Port));
            }
        }

        private bool _IsEnabledVirtualKeyboard;

        public bool IsEnabledVirtualKeyboard
        {
            get => _IsEnabledVirtualKeyboard;
            set
            {
                _IsEnabledVirtualKeyboard = value;
                OnPropertyChanged(nameof(IsEnabledVirtualKeyboard));
            }
        }


        #endregion

        #region commands

        private ICommand _OkCommand;

        /// <summary>
        /// Created on first read and cached, so every binding gets the same command instance.
        /// </summary>
        public ICommand OkCommand => _OkCommand ?? (_OkCommand = new RelayCommand(() =>
                                      {
                                          DialogResult = true;
                                          Close();
                                      }));

        private ICommand _CancelCommand;

        public ICommand CancelCommand => _CancelCommand ?? (_CancelCommand = new RelayCommand(() =>
                                          {
                                              DialogResult = false;
                                              Close();
                                          }));

        #endregion

        #region VirtualKeyboard

        private void TBIP_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            IsEnabledVirtualKeyboard = true;
        }

        private void TBIP_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            IsEnabledVirtualKeyboard = false;
        }

        #endregion
    }
}
