/*
 * Lets the user edit a name in the TBName text box and reports the result through events. The
 * NameText dependency property holds the current name and is copied into the box whenever it
 * changes. Edits in the box stay local until the user submits, with the button or Enter, or
 * cancels, with the cancel button or Escape. Submitting raises NewTextSubmited with both the
 * stored name and the typed text, and cancelling raises Cancelled. Submitting never writes back to
 * NameText, so the owner decides whether to accept the new name.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.Views
{
    public partial class RenameTextBlock4 : UserControl, INotifyPropertyChanged
    {

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 确认时事件
        /// </summary>
        public event EventHandler<NewNameChangedEventArgs> NewTextSubmited;
        /// <summary>
        /// 取消时事件
        /// </summary>
        public event EventHandler Cancelled;

        public static readonly DependencyProperty NameTextProperty =
            DependencyProperty.Register("NameText",
                                         typeof(string),
                                         typeof(RenameTextBlock4),
                                         new PropertyMetadata(null) {
                                             PropertyChangedCallback = (s, e) => {
                                                 if (s is RenameTextBlock4 item)
                                                 {
                                                     // A null NameText clears the box. Typing never flows
                                                     // back, so NameText and TBName.Text can differ until
                                                     // NameText next changes.
                                                     item.TBName.Text = e.NewValue?.ToString();
                                                 }
                                             }
                                         });

        public string NameText
        {
            get { return (string)GetValue(NameTextProperty); }
            set { SetValue(NameTextProperty, value); }
        }

        public static readonly DependencyProperty IsShowedUrlTextBoxProperty =
          DependencyProperty.Register("IsShowedUrlTextBox",
                                       typeof(bool),
                                       typeof(RenameTextBlock4),
                                       new PropertyMetadata(true) {
                                           PropertyChangedCallback = (s, e) => {
                                               if (s is RenameTextBlock4 item)
                                               {
                                                   // Hidden, unlike Collapsed, keeps the layout space.
                                                   // The submit button copies the box's visibility so
                                                   // neither shows without the other. The callback runs
                                                   // only on a change, so with the default of true the
                                                   // initial visibility comes from the markup.
                                                   item.TBName.Visibility = (bool)e.NewValue? Visibility.Visible: Visibility.Hidden;
                                                   item.BtnSumbit.Visibility = item.TBName.Visibility;
                                               }
                                           }
                                       });

        public bool IsShowedUrlTextBox
        {
            get { return (bool)GetValue(IsShowedUrlTextBoxProperty); }
            set { SetValue(IsShowedUrlTextBoxProperty, value); }
        }

        public RenameTextBlock4()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 失去焦点
        /// </summary>
        private void TBName_LostFocus(object sender, RoutedEventArgs e)
        {
            Helpers.ShellTrayHelper.ShowShellTray(false);
        }
        private void TBName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter reuses the submit handler so that keyboard and button raise the same event
                // with the same arguments. Keys other than Enter and Escape are left alone.
                BtnSubmit_Click(sender, e);
                return;
            }
            else if (e.Key == Key.Escape)
            {
                BtnCancel_Click(sender, e);
            }
        }


        /// <summary>
        /// 确认
        /// </summary>
        private void BtnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // The first argument is the stored NameText and the second the text typed so far, so a
            // handler gets both the name before editing and the edited one.
            NewTextSubmited?.Invoke(this, new NewNameChangedEventArgs(NameText, TBName.Text));
        }
        /// <summary>
        /// 取消
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Cancelled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 从就的改名
        /// </summary>
        private void BtnOpenRename_Click(object sender, RoutedEventArgs e)
        {
            // Reloading from NameText throws away unsubmitted edits. Selecting all before focusing
            // means the first keystroke replaces the whole name.
            TBName.Text = NameText;//更新显示
            TBName.SelectAll();
            TBName.Focus();

        }

 



        /// <summary>
        /// 得到焦点时显示虚拟键盘
        /// </summary>
        private void TBName_GotFocus(object sender, RoutedEventArgs e)
        {
           Helpers.TapTipHelper.ShowVirtualKeyBoard();
        }
    }
}
