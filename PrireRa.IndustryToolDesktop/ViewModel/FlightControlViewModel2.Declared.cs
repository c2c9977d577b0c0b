using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PrireRa.Communication;
using PrireRa.Copters;
using System.Windows.Input;
using System.Windows.Threading;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// The fields of FlightControlViewModel2 that its other pieces use and none declares (written from their use).
    /// </summary>
    public partial class FlightControlViewModel2
    {
        private DispatcherTimer _timer;
        private int _countSumTick;
        private bool? isGettingLocationNameIntervel;
        private bool _isShowingReconncetView;
        private DateTime preMouseDown;
        private int _ZIndexCurrent;
        private int SearchParamTimes;
        private Actions.ActionList actionList;

        private CopterModel _SelectedCopterEty;
        private IList _SelectedCopterEties;
        private GetWayLinePagedListViewModel _collectionViewModelOfFlightPlan;
        private GetCopterPagedListViewModel _collectionViewModel;
        private LoginManager _loginManager;

        private bool _IsOpenPopup;
        private UIElement _PopupPlacementTarget;
        private bool _IsAllowedLoginBtnEnabled;
        private bool _HasFlightPlanToSelect;

        /// <summary>
        /// The camera buttons window's data context (FlightControlView4Ex binds it): the selected copter, whose selected payload it shows.
        /// </summary>
        public CopterModel DataContext => SelectedCopterEty;

        private ICommand _NewTextSubmitedCommand, _PlaybackCommand, _ShowFlightPlansToSelectCommand, _ClosePopupCommand,
            _StartFromHereCommand, _SelectedImportWayLineChangedCommand2, _ReadWaypointsFromCopterCommand, _StartWayLineCommand2,
            _SelectionChangedCommand, _SelectAllCommand, _AddDroneCommand, _DeleteDroneCommand, _ConnectDroneCommand,
            _DisconnectDroneCommand, _ShowPopupAboutCopterConfigCommand, _ShowPopupAboutCopterConfigCommand2, _PidSettingCommand,
            _PidSettingCommand2, _UCloudSettingCommand, _ConnectPrireRaServerCommand;

        /// <summary>
        /// Land/return/hover with several copters selected: one question for all, then the action on each (CopterListCommands piece).
        /// </summary>
        private CopterModel MessageBoxForManyCopter(List<CopterModel> copters, Action<List<CopterModel>> action)
        {
            var names = string.Join(", ", copters.Select(c => c.Name));
            if (PrireRaMessageBox.Show(names, string.Empty, PrireraMessageBoxButton.YesNo, PrireraMessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                action(copters);
            }
            return null;
        }

        /// <summary>
        /// The parameter +/- buttons (PropertiesAndCommands piece): the spin-speed commands of the FrameAndPidCommands piece make the step.
        /// </summary>
        private void ChangeUpDown(FrameworkElement ele, bool isIncrease)
        {
            (isIncrease ? AddSpinSpeedCmd : ReduceSpinSpeedCmd).Execute(ele);
        }

        /// <summary>
        /// A way-line change made on the copter (WayLineWriting piece), kept in the log.
        /// </summary>
        private void History(CopterModel copterModel, string what, WayLine oldWayLine, WayLine newWayLine)
        {
            LogHelper.MainLog.Info($"{copterModel?.Name} {what}: {oldWayLine?.Name} -> {newWayLine?.Name}");
        }

        /// <summary>
        /// The listed copter a newly connected one stands for (same id; else a new list entry), which takes over its link,
        /// as AddNewCopterModelAndMarkersInDABAsync does for a known drone (CopterEditing piece).
        /// </summary>
        private Task<CopterModel> SelectEditingCopter(CopterModel copterModel)
        {
            var editing = CollectionViewModel.FindShowedCopter(copterModel.CopterId);
            if (editing == null)
            {
                editing = new CopterModel(System.Threading.SynchronizationContext.Current) { CopterId = copterModel.CopterId, Name = copterModel.Name };
                CollectionViewModel.Collection.Add(editing);
            }
            editing.ConnectParam = copterModel.ConnectParam;
            editing.Copter = copterModel.Copter;
            editing.RequestCopterID = copterModel.RequestCopterID;
            editing.FSParamsCache = copterModel.FSParamsCache;
            copterModel.Copter = null;
            return Task.FromResult(editing);
        }

        // The targets of the FrameAndPidCommands piece's commands, declared nowhere; written from their names and the pieces beside them.

        /// <summary>Connects a copter listed from the login (authorised) over its own link.</summary>
        private async void ConnectBookmark(CopterModel copterModel)
        {
            await copterModel.Copter.ConnectAsync(copterModel.Adaptation);
        }

        private async void CloseFrameConnect(CopterModel copterModel)
        {
            await copterModel.Copter.DisconnectAsync();
        }

        private async void CloseFrameCom(CopterModel copterModel)
        {
            await copterModel.Copter.DisconnectAsync();
        }

        /// <summary>Selects the copter and centres the map on it.</summary>
        private void OpenComMapCtrl2(CopterModel copterModel)
        {
            SelectedCopterEty = copterModel;
            LocateDroneCommand.Execute(null);
        }

        /// <summary>The airframe (landing-gear) test loop of the FrameAndPidCommands piece.</summary>
        private void OpenFrameTest()
        {
            IsTestingLandGear = true;
            TestLandGearIfNecessary();
        }

        private bool IsConnectedFromComOrUdp()
        {
            return SelectedCopterEty?.Copter is EHCopter copter && copter.IsConnected
                && (copter.Connection is UdpConnection || copter.Connection is SerialPortConnection);
        }

        /// <summary>One short stick push (RC override) on the selected copter, then the sticks back to the middle.</summary>
        private async void StickOnce(ushort? roll = null, ushort? pitch = null, ushort? throttle = null, ushort? yaw = null)
        {
            if (SelectedCopter is ICopterActionsSharedByCopterManager copter)
            {
                await copter.SetChannelsAsync(roll, pitch, throttle, yaw);
                await Task.Delay(500);
                await copter.SetChannelsAsync(1500, 1500, 1500, 1500);
            }
        }

        private void UpCtrl() => StickOnce(throttle: 1700);
        private void DownCtrl() => StickOnce(throttle: 1300);
        private void RollLeftCtrl() => StickOnce(roll: 1300);
        private void RollRightCtrl() => StickOnce(roll: 1700);
        private void ForWardCtrl() => StickOnce(pitch: 1300);
        private void BackCtrl() => StickOnce(pitch: 1700);
        private void RotateLeftCtrl() => StickOnce(yaw: 1300);
        private void RotateRightCtrl() => StickOnce(yaw: 1700);
        private void ReturnCtrl() => ReturnToLaunchCommand.Execute(null);

        /// <summary>Starts again the way-line of the copter in the list item.</summary>
        private async void ReplayMissionAsync(ListBoxItem item)
        {
            if (item?.DataContext is CopterModel copterModel)
            {
                await StartWayline(copterModel, true);
            }
        }

        /// <summary>Stops the way-line of the copter in the list item: it hovers where it is.</summary>
        private async void StopMissionAsync(ListBoxItem item)
        {
            if (item?.DataContext is CopterModel copterModel && copterModel.Copter != null)
            {
                copterModel.MissionQueueManager?.StopMonitor();
                await copterModel.Copter.HoverAsync();
            }
        }

        private string GetResource(string key) => App.LangMgr.GetResource(key);

        private object TryFindResource(object key) => Application.Current?.TryFindResource(key);

        /// <summary>A copter renamed in the list (RenameTextBlock): the new name, saved with the drone's record.</summary>
        private async Task NewTextSubmited(NewNameChangedEventArgs e)
        {
            var copterModel = SelectedCopterEty;
            if (copterModel != null)
            {
                copterModel.Name = e.NewName;
                await SystemEnvir.DataProvider.UpdateDrone(SystemEnvir.UserName, copterModel);
            }
        }

        /// <summary>Flight-data playback: the window of the FrameAndPidCommands piece's PlayDataCmd.</summary>
        private void PlaybackAction(FrameworkElement element) => PlayDataCmd.Execute(element);
    }
}
