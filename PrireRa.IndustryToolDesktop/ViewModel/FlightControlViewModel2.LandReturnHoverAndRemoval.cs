/*
 * Carries out commands on the selected copter (land, return to launch, hover), lets the user apply
 * for control of a copter through the dispatcher server in a modal window, and removes or disposes
 * copter models. Land and return follow the same path: pause the geo guard monitor when it is
 * enabled, copy the current channel 6 and 7 readings into the desired values, send the command,
 * then stop the mission queue monitor. The control window does all its work from its Loaded and
 * Closed handlers. Those handlers share the bAppliedControl flag and the window's DialogResult to
 * decide whether a heartbeat and a granted control must be released again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        /// <summary>
        /// Lands the selected copter and does nothing when no copter is selected. The mission queue
        /// monitor is stopped even when the model has no copter.
        /// </summary>
        private async Task UnloadAsync()
        {
            var copterModel = SelectedCopterEty;
            if (copterModel == null)
                return;

            var copter = copterModel.Copter;
            if (copter != null)
            {
                if (copterModel.GeoGuardMonitor.IsEnabled)
                    await copterModel.GeoGuardMonitor.PasueAsync();

                // Setting the desired values to the current readings means the land command asks
                // for no change on channel 7. Channel 6 is only touched when the model allows it.
                if (copterModel.IsAllowModifyChannel6)
                    copter.DesiredChannel6 = copter.Channel6;
                copter.DesiredChannel7 = copter.Channel7;
                await copter.LandAsync();
            }
            copterModel.MissionQueueManager?.StopMonitor();
        }

        /// <summary>
        /// Follows the same steps as UnloadAsync, but sends a return-to-launch command instead of
        /// landing.
        /// </summary>
        private async Task ReturnSelectedCopterAsync()
        {
            var copterModel = SelectedCopterEty;
            if (copterModel == null)
                return;

            var copter = copterModel.Copter;
            if (copter != null)
            {
                if (copterModel.GeoGuardMonitor.IsEnabled)
                    await copterModel.GeoGuardMonitor.PasueAsync();

                if (copterModel.IsAllowModifyChannel6)
                    copter.DesiredChannel6 = copter.Channel6;
                copter.DesiredChannel7 = copter.Channel7;
                await copter.ReturnToLaunchAsync();
            }
            copterModel.MissionQueueManager?.StopMonitor();
        }

        private async Task HoverSelectedCopterAsync()
        {
            var copterModel = SelectedCopterEty;
            if (copterModel == null)
                return;

            // Only copters of type CopterImplSharedPart receive a command here. For any other
            // copter, only the mission queue monitor is stopped.
            if (copterModel.Copter is CopterImplSharedPart casp)
            {
                // An AT4N or unset (default) copter type on an Apkit autopilot is switched to
                // ChannelReturnMode instead of hovering, and only when it is an EHCopter. Every
                // other copter first keeps its current heading through DesiredYaw, then hovers,
                // then has its channels pinned.
                if ((casp.CopterType == PrireRaCopterType.AT4N || casp.CopterType == default(PrireRaCopterType)) && casp.ApType == ApType.Apkit)
                {
                    if (casp is EHCopter eh) await eh.SetModeAsync(FlightMode.ChannelReturnMode, 2000).ConfigureAwait(false);
                }
                else
                {
                    casp.DesiredYaw = casp.Yaw;
                    await casp.HoverAsync();
                    if (copterModel.IsAllowModifyChannel6)
                        casp.DesiredChannel6 = casp.Channel6;
                    casp.DesiredChannel7 = casp.Channel7;
                }
            }
            copterModel.MissionQueueManager?.StopMonitor();
        }

        private async void OnApplyControlLevelClick(object s, RoutedEventArgs e)
        {
            // The button's Tag carries the requested control level, converted through Int16.
            int opLevel = System.Convert.ToInt16((s as Button).Tag);

            var copterModel = (s as Button).DataContext as CopterModel;
            if (copterModel == null)
                return;
            var lgnMgr = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<LoginManager>();
            // Set once the server grants control, so the Closed handler knows whether control has
            // to be given back.
            var bAppliedControl = false;
            // The window has no content and serves as a modal wait. Its Loaded handler does the
            // apply and closes the window.
            var win = new System.Windows.Window
            {
                Owner = System.Windows.Window.GetWindow((s as UIElement)),
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false
            };
            win.Loaded += async (s, e) =>
            {
                var loadedWin = System.Windows.Window.GetWindow(s as UIElement);
                try
                {
                    if (await PRIRERADispatcherServerHelper.ApplyControlAsync(copterModel, opLevel))
                    {
                        bAppliedControl = true;
                        // A UDP connection is given a new local port before reconnecting.
                        if (copterModel.Copter.Connection is UdpConnection conn)
                            conn.LocalPort = LocalPortHelper.GetNextForDroneConnection();
                        await copterModel.Copter.ConnectAsync(copterModel.Adaptation);
                        copterModel.StartHeartbeatJsonLoopIfNeeded(lgnMgr.AccessToken);

                        // A true DialogResult before Close tells the Closed handler to keep both
                        // the control and the heartbeat.
                        loadedWin.DialogResult = true;
                        loadedWin.Close();
                        copterModel.ControlledLevel = copterModel.AvailableLevel;
                    }
                    else
                    {
                        // Closing without a DialogResult makes the Closed handler stop the
                        // heartbeat. It skips the give-up call because bAppliedControl is still
                        // false.
                        loadedWin.Close();
                        PrireRaMessageBox.Show(App.LangMgr.GetResource("ApplyControlFailed"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information, null);
                    }
                }
                catch (Exception ex)
                {
                    // A failure in apply, connect or heartbeat start is only logged here; this
                    // block does not close the window.
                    LogHelper.MainLog.Error(ex);
                }
            };

            win.Closed += async (s, e) =>
            {
                var dialogResult = System.Windows.Window.GetWindow(s as UIElement).DialogResult;
                // Both null and false lead into cleanup. For example, a refused apply closes with
                // null, so the heartbeat is stopped.
                if (null == dialogResult || true != dialogResult)
                {
                    copterModel.StopHeartbeatJsonLoopIfNeeded();
                    if (bAppliedControl && lgnMgr.IsUserOnline)
                    {
                        try
                        {
                            // A failure to give up control is ignored, so closing always finishes.
                            await PRIRERADispatcherServerHelper.GiveUpControlAsync(copterModel);
                        }
                        catch { }
                    }
                }
            };
            var dialogResult = win.ShowDialog();
        }

        /// <summary>
        /// Each model is removed from the collection, releases any server control, is disposed and
        /// is cleared from the cache. Indices are rebuilt once at the end.
        /// </summary>
        private async Task RemoveCopterModelsAsync(IEnumerable<CopterModel> listToRemove)
        {
            var lgnMgr = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<LoginManager>();

            foreach (var copterModel in listToRemove)
            {
                CollectionViewModel.Collection.Remove(copterModel);

                // Only models connected through authorization hold server control. That control is
                // released only while the user is online.
                if (copterModel.IsConnectedFromAuthorized)
                {
                    copterModel.StopHeartbeatJsonLoopIfNeeded();
                    if (lgnMgr.IsUserOnline)
                    {
                        try
                        {
                            await PRIRERADispatcherServerHelper.GiveUpControlAsync(copterModel);
                        }
                        catch { }
                    }
                }

                // Passing false leaves the report uploaders running.
                await DisposeCopterModel(copterModel, false);
                CollectionViewModel.ClearFromCache(copterModel.CopterId);
            }

            CollectionViewModel.UpdateIndex();
        }

        /// <summary>
        /// Disconnects the copter, disposes the load control view models, stops the uploaders only
        /// on request, then disposes the model and stops its heartbeat. A null model is ignored.
        /// </summary>
        private async Task DisposeCopterModel(CopterModel copterModel, bool bCloseUploaders)
        {
            if (copterModel != null)
            {
                if (copterModel.Copter != null)
                    await copterModel.Copter.DisconnectAsync();

                copterModel.DisposeLoadControlViewModels();

                if (bCloseUploaders)
                {
                    copterModel.UCloudReportUploader?.StopProcess();
                    copterModel.PrireRaServerReportUploader?.StopProcess();
                }

                copterModel.Dispose();
                copterModel.StopHeartbeatJsonLoopIfNeeded();
            }
        }
    }
}
