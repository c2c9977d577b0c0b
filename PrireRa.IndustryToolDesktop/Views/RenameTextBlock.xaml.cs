/*
 * Shows a name as read-only text and lets the user switch to an inline edit box to rename it. The
 * constructor binds the label to NameText. Opening rename copies NameText into the edit box. Enter
 * or the submit button raises NewTextSubmited with the old and new names, while Escape, cancel or
 * losing focus just leave rename mode. IsRenameIn tracks that mode and raises PropertyChanged, and
 * IsAllowedToModify enables or disables the button that starts renaming.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using PrireRa.IndustryToolDesktop.Helpers;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// RenameTextBlock.xaml 的交互逻辑
    /// </summary>
    public partial class RenameTextBlock : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsRenameIn; write through the property so PropertyChanged fires.
        /// </summary>
        private bool _IsRenameIn;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised only on submit; the control does not write the new name back to NameText, so a
        /// handler that accepts the name must set NameText itself.
        /// </summary>
        public event EventHandler<NewNameChangedEventArgs> NewTextSubmited;

        public bool IsRenameIn
        {
            get => this._IsRenameIn;
            // Only this control or a subclass can change rename mode; every set raises
            // PropertyChanged, even when the value is unchanged.
            protected set
            {
                _IsRenameIn = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsRenameIn"));
            }
        }



        public static readonly DependencyProperty NameTextProperty = DependencyProperty.Register("NameText", typeof(string)
                , typeof(RenameTextBlock), new PropertyMetadata(null));

        public string NameText
        {
            get => (string)GetValue(NameTextProperty);
            set => SetValue(NameTextProperty, value);
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title",
            typeof(string),
            typeof(RenameTextBlock), new PropertyMetadata(string.Empty, (s, e) =>
            {
            }));

        public static readonly DependencyProperty IsAllowedToModifyProperty = DependencyProperty.Register("IsAllowedToModify",
            typeof(bool),
            typeof(RenameTextBlock), new PropertyMetadata(defaultValue: true, propertyChangedCallback: (s, e) =>
            {
                // The callback runs only when the value changes, so while the default true stays
                // in place the button keeps whatever enabled state the markup gives it.
                if (s is RenameTextBlock sender)
                {
                    sender.BtnOpenRename.IsEnabled = (bool)e.NewValue;
                }
            }));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool IsAllowedToModify
        {
            get => (bool)GetValue(IsAllowedToModifyProperty);
            set => SetValue(IsAllowedToModifyProperty, value);
        }


        public RenameTextBlock()
        {
            InitializeComponent();


            // Source is this control, so the label follows NameText without any DataContext, and
            // since a TextBlock never edits its text the flow is one way.
            Binding binding = new Binding("NameText")
            {
                Source = this
            };
            LbName.SetBinding(TextBlock.TextProperty, binding);
        }

        private void TBName_LostFocus(object sender, RoutedEventArgs e)
        {
            TBName.Background = Brushes.Transparent;
            // Leaving the edit box ends rename mode without raising NewTextSubmited, so the typed
            // text is not reported.
            if (IsRenameIn)
            {
                IsRenameIn = false;
            }
        }

        private void TBName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter and Escape reuse the button handlers; KeyEventArgs is a RoutedEventArgs,
                // so it passes straight through.
                BtnSubmit_Click(sender, e);
            }
            else if (e.Key == Key.Escape)
            {
                BtnCancel_Click(sender, e);
            }
        }

        private void BtnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Reports whatever is in the box, including an empty or unchanged name; any checking
            // is left to the handler.
            NewTextSubmited?.Invoke(this, new NewNameChangedEventArgs(NameText, TBName.Text));
            IsRenameIn = false;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            IsRenameIn = false;
        }

        private void BtnOpenRename_Click(object sender, RoutedEventArgs e)
        {
            IsRenameIn = true;
            TBName.Background = Brushes.White;
            // Text is loaded before SelectAll so the selection covers the current name, and Focus
            // comes last because it fires TBName_GotFocus, which brings up the on-screen keyboard.
            TBName.Text = NameText;
            TBName.SelectAll();
            TBName.Focus();
        }

        private void TBName_GotFocus(object sender, RoutedEventArgs e)
        {
            TapTipHelper.ShowVirtualKeyBoard();
        }
    }



    #region NewNameChangedEventArgs

    /// <summary>
    /// Carries both names of a rename; it derives from RoutedEventArgs but is raised through a
    /// plain CLR event, and its constructor sets no RoutedEvent.
    /// </summary>
    public class NewNameChangedEventArgs : RoutedEventArgs
    {
        public string OldName { get; set; }

        public string NewName { get; set; }

        public NewNameChangedEventArgs(string oldName, string newName)
        {
            OldName = oldName;
            NewName = newName;
        }
    }

    #endregion NewNameChangedEventArgs

}
