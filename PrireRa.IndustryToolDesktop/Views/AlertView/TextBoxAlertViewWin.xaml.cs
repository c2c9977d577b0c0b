/*
 * Shows a modal prompt with a tip text and an input box and reports which button closed it. Show
 * builds the window with the tip and owner, blocks in ShowDialog, then reads Result, which each
 * button handler sets just before calling Close. Closing the window any other way leaves Result at
 * its default, MessageBoxResult.None.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using GalaSoft.MvvmLight.Ioc;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
/// <summary>
/// 弹出输入框用于字段交互
/// </summary>
namespace PrireRa.IndustryToolDesktop.Views.AlertView
{
    /// <summary>
    /// TextBoxAlertViewWin.xaml 的交互逻辑
    /// </summary>
    public partial class TextBoxAlertViewWin : WinCommon4
    {
        /// <summary>
        /// 显示返回信息
        /// </summary>
        protected MessageBoxResult Result;

        /// <summary>
        /// 显示的消息字符串
        /// </summary>
        /// <param name="tipString"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MessageBoxResult Show(string tipString = "", Window parent = null)
        {
            // Using the string constructor makes the yes and no buttons visible and binds the view
            // model before the dialog opens; a null parent leaves the window without an owner.
            var msgWin = new TextBoxAlertViewWin(tipString)
            {
                Owner = parent,
            };
            msgWin.ShowDialog();
            // ShowDialog returns only once the window has closed, so Result holds whatever the
            // closing handler stored.
            return msgWin.Result;
        }

        /// <summary>
        /// A call such as new TextBoxAlertViewWin() binds here rather than to the
        /// optional-parameter overload, so no view model, tip or button visibility gets set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextBoxAlertViewWin()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextBoxAlertViewWin(string tipString = "")
        {
            InitializeComponent();
            // The view model is taken from the SimpleIoc default container, so the markup's
            // bindings target that instance.
            DataContext = SimpleIoc.Default.GetInstance<ViewModel.SoftwareSettingViewModel>();
            TipContext.Text = tipString;
            yesButton.Visibility = Visibility.Visible;
            noButton.Visibility = Visibility.Visible;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Both close handlers report Cancel, which callers can tell apart from the No button.
            Result = MessageBoxResult.Cancel;
            this.Close();


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Yes;
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.No;
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TapTipHelper.ShowVirtualKeyBoard();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the input box, leaving the dialog open and Result unchanged.
            InputTextBox.Text = string.Empty;
        }
    }
}
