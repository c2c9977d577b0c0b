/*
 * Shows whether a firmware update succeeded by switching result texts, icons and the localised
 * title according to two dependency properties. IsSuccess drives the whole layout, while
 * IsUpdateBootLoader only chooses between the bootloader and the program wording of the title.
 * Each property callback reads the other property's current value, so the title stays correct
 * whichever one is set last. NewVersion is stored but nothing in this file reacts to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views.AlertView
{
    /// <summary>
    /// FirmwareUpdateResultView.xaml 的交互逻辑
    /// </summary>
    public partial class FirmwareUpdateResultView
    {
        /// <summary>
        /// The change callback runs only when the value actually changes, and never for the default
        /// of true. A success shows SuccessResultText and SuccessIcon and hides the failure pair. A
        /// failure does the reverse. Hidden keeps each element's layout space.
        /// </summary>
        public static readonly DependencyProperty IsSuccessProperty = DependencyProperty.Register(
            nameof(IsSuccess), typeof(bool), typeof(FirmwareUpdateResultView), new PropertyMetadata(true,
                (s, e) =>
                {
                    // The property is registered on this type, so the sender is always a
                    // FirmwareUpdateResultView.
                    var view = s as FirmwareUpdateResultView;
                    if (view.IsSuccess)
                    {
                        view.SuccessResultText.Visibility = Visibility.Visible;
                        view.FailedResultText.Visibility = Visibility.Hidden;

                        // The title key depends on both flags. For example, IsSuccess true with
                        // IsUpdateBootLoader false gives "UpdateProgramsVersionUpdateSucc".
                        if (view.IsUpdateBootLoader)
                        {
                            view.Title.Text = App.LangMgr.GetResource("ProgramUpdateComplete"); //固件升级结果、升级成功
                        }
                        else
                        {
                            view.Title.Text = App.LangMgr.GetResource("UpdateProgramsVersionUpdateSucc"); //固件升级结果、升级成功
                        }
                        view.FailIcon.Visibility = Visibility.Hidden;
                        view.SuccessIcon.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        view.SuccessResultText.Visibility = Visibility.Hidden;
                        view.FailedResultText.Visibility = Visibility.Visible;
                        if (view.IsUpdateBootLoader)
                        {
                            view.Title.Text = App.LangMgr.GetResource("ProgramUpdateFail"); //固件升级结果、升级失败
                        }
                        else
                        {
                            view.Title.Text = App.LangMgr.GetResource("UpdateProgramsVersionUpdateFail"); //固件升级结果、升级失败
                        }
                        view.FailIcon.Visibility = Visibility.Visible;
                        view.SuccessIcon.Visibility = Visibility.Hidden;
                    }
                }));

        /// <summary>
        /// The empty callback does nothing, so changing NewVersion never updates the view from code
        /// here.
        /// </summary>
        public static readonly DependencyProperty NewVersionProperty = DependencyProperty.Register(
            nameof(NewVersion), typeof(string), typeof(FirmwareUpdateResultView), new PropertyMetadata(string.Empty,
                (s, e) =>
                {
                }));

        /// <summary>
        /// Recomputes only the title with the same four-way choice as the IsSuccess callback. Icons
        /// and result texts are left alone because they do not depend on this flag.
        /// </summary>
        public static readonly DependencyProperty IsUpdateBootLoaderProperty = DependencyProperty.Register(
            nameof(IsUpdateBootLoader), typeof(bool), typeof(FirmwareUpdateResultView), new PropertyMetadata(false,
                (s, e) =>
                {
                    var view = s as FirmwareUpdateResultView;
                    if (view.IsSuccess)
                    {
                        if (view.IsUpdateBootLoader)
                        {
                            view.Title.Text = App.LangMgr.GetResource("ProgramUpdateComplete"); //固件升级结果、升级成功
                        }
                        else
                        {
                            view.Title.Text = App.LangMgr.GetResource("UpdateProgramsVersionUpdateSucc"); //固件升级结果、升级成功
                        }
                    }
                    else
                    {
                        if (view.IsUpdateBootLoader)
                        {
                            view.Title.Text = App.LangMgr.GetResource("ProgramUpdateFail"); //固件升级结果、升级失败
                        }
                        else
                        {
                            view.Title.Text = App.LangMgr.GetResource("UpdateProgramsVersionUpdateFail"); //固件升级结果、升级失败
                        }
                    }
                }));

        public bool IsSuccess
        {
            get { return (bool) GetValue(IsSuccessProperty); }
            set
            {
                // Writes the inverted value first so the change callback always fires, even when
                // the value is unchanged. For example, with the current value true, setting true
                // writes false (failure layout) and then true (success layout), which refreshes
                // the view. Bindings and markup call SetValue directly and skip this setter, so
                // they do not get the double write.
                SetValue(IsSuccessProperty, !value);
                SetValue(IsSuccessProperty, value);
            }
        }

        public string NewVersion
        {
            get { return (string) GetValue(NewVersionProperty); }
            set { SetValue(NewVersionProperty, value); }
        }

        public bool IsUpdateBootLoader
        {
            get { return (bool) GetValue(IsUpdateBootLoaderProperty); }
            set { SetValue(IsUpdateBootLoaderProperty, value); }
        }

        public FirmwareUpdateResultView()
        {
            InitializeComponent();
        }
    }
}
