/*
 * Exposes two bindable commands that send a fixed value on the sixth argument of
 * SetChannelsAsyncInner to the selected copter. Unhook asks the user to confirm first, and LockOn
 * sends at once. Neither does anything unless the selected model holds an EHCopter.
 */
using PrireRa.IndustryToolDesktop.Common;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows;
using System.Windows.Input;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class UnhookControlViewModel : LoadControlViewModelBase, IOccupiedChannel6Device
    {
        /// <summary>
        /// Left null until the matching property getter first runs.
        /// </summary>
        ICommand _UnhookCommand;
        ICommand _LockOnCommand;

        /// <summary>
        /// Created on the first read and reused, so every binding gets the same instance.
        /// </summary>
        public ICommand UnhookCommand
        {
            get
            {
                if (_UnhookCommand == null)
                    _UnhookCommand = new RelayCommand(Unhook);
                return _UnhookCommand;
            }
        }

        public ICommand LockOnCommand
        {
            get
            {
                if (_LockOnCommand == null)
                    _LockOnCommand = new RelayCommand(LockOn);
                return _LockOnCommand;
            }
        }

        public UnhookControlViewModel(System.Threading.SynchronizationContext uiContext,
            PrireRa.Copters.EHCopter.LoadDevice loadDevice)
            :base(uiContext,loadDevice)
        { }


        /// <summary>
        /// RelayCommand takes an Action, so this is async void and the caller never sees an
        /// exception from the await.
        /// </summary>
        async void Unhook()
        {
            // Only a Yes answer goes on.
            if (PrireRaMessageBox.Show(App.LangMgr.GetResource(LangKeys.IsContinueUnhook), string.Empty, PrireraMessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Read once so the null check and the type test see the same model.
                CopterModel copterModel = SelectedCopterModel;
                if (copterModel != null && copterModel.Copter is Copters.EHCopter copter)
                {
                    // Only the sixth argument carries a value (1650), and the other fifteen are
                    // null.
                    await copter.SetChannelsAsyncInner(null, null, null, null, null, 1650, null, null, null, null, null, null, null, null, null, null);
                }
            }
        }


        /// <summary>
        /// Unlike Unhook, this asks for no confirmation.
        /// </summary>
        async void LockOn()
        {
            CopterModel copterModel = SelectedCopterModel;
            if (copterModel != null && copterModel.Copter is Copters.EHCopter copter)
            {
                // Same call as Unhook, but with 1190 as the sixth argument.
                await copter.SetChannelsAsyncInner(null, null, null, null, null, 1190, null, null, null, null, null, null, null, null, null, null);
            }
        }
    }
}
