/*
 * Code-behind that joins a FlightControlViewModel2 DataContext to a few control events. It listens
 * on the MVVM Light default messenger for reset requests and resets MicroCtrlView only when the
 * message names the currently selected copter. When the channel 3 or channel 4 slider goes from
 * enabled to disabled, the selected copter's desired value for that channel is set to 1500.
 * Text-box focus shows the on-screen keyboard.
 */
using PrireRa.Copter.ClientSdk;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// OperationView4Ex.xaml 的交互逻辑
    /// </summary>
    public partial class OperationView4Ex : UserControl
    {
        public OperationView4Ex()
        {
            InitializeComponent();
            Messenger.Default.Register<DesireToResetMicroCtrlViewMvvmMsg>(this, OnDesireToResetMicroCtrlView);
        }

        /// <summary>
        /// Removes every messenger registration this instance made, at finalization.
        /// </summary>
        ~OperationView4Ex()
        {
            Messenger.Default.Unregister(this);
        }

        private void SliderCh3_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext is FlightControlViewModel2 vm)
            {
                // Acts only on the enabled-to-disabled change; enabling a slider leaves the value
                // alone.
                if (e.NewValue.Equals(false) && e.OldValue.Equals(true))
                {
                    var copter = vm.SelectedCopterEty;
                    if (copter != null)
                    {
                        copter.DesireChannel3 = 1500;
                    }
                }
            }

        }

        private void SliderCh4_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext is FlightControlViewModel2 vm)
            {
                if (e.NewValue.Equals(false) && e.OldValue.Equals(true))
                {
                    var copter = vm.SelectedCopterEty;
                    if (copter != null)
                    {
                        copter.DesireChannel4 = 1500;
                    }
                }
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TapTipHelper.ShowVirtualKeyBoard();
        }

        private void OnDesireToResetMicroCtrlView(DesireToResetMicroCtrlViewMvvmMsg msg)
        {
            if (this.DataContext is FlightControlViewModel2 vm)
            {
                // Reference comparison: messages for any other copter leave this view unchanged.
                if (vm.SelectedCopterEty == msg.CopterModel)
                {
                    this.MicroCtrlView.Reset();
                    LogHelper.MainLog.Debug("控件状态恢复初始化");
                }
            }
        }
    }
}
