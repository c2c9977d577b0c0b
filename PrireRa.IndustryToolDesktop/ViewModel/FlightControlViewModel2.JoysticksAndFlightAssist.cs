using PrireRa.Copters;
using PrireRa.Geography;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using PrireRa.IndustryToolDesktop.Views.FlightControlViews;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public partial class FlightControlViewModel2 : MapAndCopterRefViewModelBase2
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnVirtualJoystickMoved(ControlMovedEventArgs e)
        {
            CopterModel et = SelectedCopterEty;

            if (et != null)
            {
                var copter = et.Copter as CopterImplSharedPart;
                if (copter != null)
                {
                    LogHelper.MainLog.Debug($"虚拟摇杆移动了");
                    et.DesireChannel1 = (ushort)((e.Steering - 1500) * 0.5 + 1500);
                    et.DesireChannel2 = (ushort)((e.Advance - 1500) * 0.5 + 1500);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnVirtualJoystickMouseDownOrUp(ControlMouseDownOrUpEventArgs e)
        {
            CopterModel et = SelectedCopterEty;
            if (et == null) return;
            var copter = et.Copter as CopterImplSharedPart;
            if (copter == null) return;
            LogHelper.MainLog.Debug($"虚拟摇杆_鼠标{(e.IsMouseOrTouchDown?"按下":"放开")}");
            if (e.IsMouseOrTouchDown)
            {
                if (!et.TimerForUpdateChannel.IsEnabled)
                    et.TimerForUpdateChannel.Start();
            }
            else
            {
                copter.DesiredChannel1 = et.DesireChannel1;
                copter.DesiredChannel2 = et.DesireChannel2;
                et.TimerForUpdateChannel.Stop(true);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnYawJoystickMouseDown()
        {
            LogHelper.MainLog.Debug("左右转动虚拟摇杆_鼠标按下");
            CopterModel et = SelectedCopterEty;
            if (et == null) return;
            if (!et.TimerForUpdateChannel.IsEnabled)
                et.TimerForUpdateChannel.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnYawJoystickMouseUp()
        {
            LogHelper.MainLog.Debug("左-右-虚拟摇杆-鼠标放开");
            CopterModel et = SelectedCopterEty;
            if (et == null) return;
            var copter = et.Copter as CopterImplSharedPart;
            if (copter == null) return;

            et.DesireChannel4 = 1500;
            copter.DesiredChannel4 = et.DesireChannel4;
            et.TimerForUpdateChannel.Stop(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnThrottleJoystickMouseDown()
        {
            LogHelper.MainLog.Debug("虚拟摇杆上下_鼠标按下");
            CopterModel et = SelectedCopterEty;
            if (et == null) return;
            if (!et.TimerForUpdateChannel.IsEnabled)
                et.TimerForUpdateChannel.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnThrottleJoystickMouseUp()
        {
            LogHelper.MainLog.Debug("虚拟摇杆上下_鼠标放开");
            CopterModel et = SelectedCopterEty;
            if (et == null) return;
            var copter = et.Copter as CopterImplSharedPart;
            if (copter == null) return;
            et.DesireChannel3 = 1500;
            copter.DesiredChannel3 = et.DesireChannel3;
            et.TimerForUpdateChannel.Stop(true);
        }

        #region 飞行辅助
        //起飞
#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void Takeoff(UIElement e)
        {
            var copter = SelectedCopterEty.Copter as EHCopter;

            if (e != null)
            {
                var bt = (e as Button).DataContext as ActionButton;
                if (bt != null)
                    bt.IsEnable = false;
            }

            var ret = await FlyZoneAvoidance(copter, async (EHCopter2 copter2, CopterModel et) =>
            {
                await TaskEx.Delay(500);
                return await copter.TakeoffAsync();
            });

            if (e != null)
            {
                var bt = (e as Button).DataContext as ActionButton;
                if (bt != null && bt.IsEnable == false)
                {
                    await TaskEx.Delay(1200);
                    bt.IsEnable = true;
                }
            }
            await ret;
        }
#endif


        //中止操控接管
#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void CancelMissionAndControl()
        {
            var ety = SelectedCopterEty;
            await TaskEx.Delay(500);
            var copter = ety.Copter;
            await copter.MissionCancelAsync();
            await TaskEx.Delay(500);
            copter.ControlCancel();
        }
#endif


        [MethodImpl(MethodImplOptions.NoInlining)]
        async void LandWithoutConfirm()
        {
            var ety = SelectedCopterEty;
            await ety.Copter.LandAsync();
        }


        //定高定点
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IncreaseGuidedAltitude()
        {
            var ety = SelectedCopterEty;
            if (ety != null)
                ety.AltitudeForGuided += 2;
        }

        //定高定点
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DecreaseGuidedAltitude()
        {
            var ety = SelectedCopterEty;
            if (ety != null)
            {
                if (ety.AltitudeForGuided >= 2)
                    ety.AltitudeForGuided -= 2;
                else ety.AltitudeForGuided = 0;
            }
        }

        //直接折返
#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void ReturnToHomeDirectly()
        {
            var copter = SelectedCopterEty.Copter as EHCopter;
            if (copter == null) return;

            await FlyZoneAvoidance(copter, async (copter2, et) =>
            {
                var coord = await copter2.WaypointAsync(copter2.HomePosition);
                return coord;
            });
        }
#endif

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SaveCurrentPositionAsFavWaypoint(FrameworkElement element)
        {
            var ety = SelectedCopterEty;
            if (ety == null) return;
            Window win = Window.GetWindow(element);
            if (win.Owner != null) win = win.Owner;

            var win2 = new WinCommon4
            {
                Owner = win,
                Content = new CollectionWaypointView(),
                DataContext = new CollectionWaypointViewModel(),
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            win2.Width = 363;
            win2.Height = 200;

            string name = (ety.Name ?? ety.CopterId) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            var msg = new ConfirmToSaveAsFavWaypointMvvmmsg
            {
                Name = name,
                Lat = ety.Copter.Latitude,
                Lng = ety.Copter.Longitude,
                Alt = ety.Copter.Altitude
            };
            MessengerInstance.Send<ConfirmToSaveAsFavWaypointMvvmmsg>(msg);


            var ret = win2.ShowDialog();
            if (ret == true)
            {
                Console.WriteLine((win2.DataContext as CollectionWaypointViewModel).FavWaypointName);
            }
        }


#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void SetCh7Option7Mode()
        {
            var copter = SelectedCopterEty.Copter as EHCopter;
            await copter.SetModeAsync(EHCopter.Ch7ModeOptionToFlightMode(7));
        }
#endif


        [MethodImpl(MethodImplOptions.NoInlining)]
        async void SmartTakeoff()
        {
            var copter = SelectedCopterEty.Copter as EHCopter;
            if (copter == null) return;

            await copter.SetModeAsync(FlightMode.SmartTakeoff);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SwitchToGuidedMode()
        {
            var ety = SelectedCopterEty;
            if (ety != null)
            {
                var copter = ety.Copter as EHCopter;
                if (copter != null)
                    copter.SetModeAsync(FlightMode.GUIDED);
            }
        }


#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void ReturnBack()
        {
            var ety = SelectedCopterEty;
            if (ety == null) return;
            await ety.Copter.ReturnBackAsync();
        }
#endif

        [MethodImpl(MethodImplOptions.NoInlining)]
        void RepairWarning(FrameworkElement e)
        {
            if (e != null)
            {
                var item = e.DataContext as RepairableWarningInfo;
                if (item != null)
                {
                    CopterModel et = SelectedCopterEty;
                    if (et != null)
                    {
                        if (item.Type == RepairableWarningType.BatteryIssue)
                        {
                            et.DealWithBatteryProtectedForBat(Window.GetWindow(e));
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCopterSelectionChanged(SelectionChangedEventArgs e)
        {
            LogHelper.MainLog.Debug("列表选择项有变化");

            foreach (CopterModel et in e.RemovedItems)
            {
                ChangeHomeVisible(et, false);

                et.Index = String.Empty;
                et.IsSelected = false;
            }

            SelectedCopterEties = (e.Source as ListBox).SelectedItems;
            foreach (CopterModel et in SelectedCopterEties)
            {
                et.IsSelected = true;
            }

            if (SelectedCopterEties.Count > 1)
            {
                for (int i = 0; i < SelectedCopterEties.Count; i++)
                {
                    var ety = SelectedCopterEties[i] as CopterModel;
                    if (ety != null)
                    {
                        ety.Index = (i + 1).ToString();
                    }
                }
            }
            else if (SelectedCopterEties.Count == 1)
            {
                var ety = SelectedCopterEties[0] as CopterModel;
                ety.Index = string.Empty;

                if (ety.Copter.IsAbsolutelyConnected)
                {
                    if (!ety.IsAutoReadWaypointsOnce)
                    {
                        ety.IsAutoReadWaypointsOnce = true;
                        ReadWaypointsFromCopterCommand.Execute(null);
                    }
                }
            }


            foreach (CopterModel et in e.AddedItems)
            {
                if (et.Copter.IsUnlocked && et.Copter.State != CopterState.InvalidWarningStatus && et.Copter.Mode != FlightMode.WaitingToBeRestored)
                {
                    ChangeHomeVisible(et, true);
                }

            }

            if (SelectedCopterEty != null)
            {
                SelectedCopter = SelectedCopterEty.Copter;
                IsShowWaylineOnMap = IsShowWaylineOnMap;

                //moving
                try
                {
                    if (SelectedCopterEty.CopterMapContext.CopterMarker != null)
                    {
                        MapView.Position = SelectedCopterEty.CopterMapContext.CopterMarker.Position;
                    }
                }
                catch (InvalidOperationException) { }



            }
            else
            {
                SelectedCopter = null;
                IsShowWaylineOnMap = false;
            }
            MessengerInstance.Send(new SelectedCopterMvvmMsg { Target = SelectedCopter });




        }


#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void TakeoffWithModeSwitch(UIElement e)
        {
            var copter = SelectedCopterEty.Copter as EHCopter;

            if (e != null)
            {
                var bt = (e as Button).DataContext as ActionButton;
                if (bt != null)
                    bt.IsEnable = false;
            }

            var ret = await FlyZoneAvoidance(copter, async (EHCopter2 copter2, CopterModel et) =>
            {
                if (!et.IsNonGPS)
                {
                    if (!await SetModeAsync(copter, FlightMode.Offboard))
                        throw new PrireRa.Copters.Exceptions.CopterException(Copters.Exceptions.CopterExceptionCode.SetModeFailedByNoResponseFromCopter, "设置Offboard失败", null);
                }
                else
                {
                    if (!await SetModeAsync(copter, FlightMode.Hold))
                        throw new PrireRa.Copters.Exceptions.CopterException(Copters.Exceptions.CopterExceptionCode.SetModeFailedByNoResponseFromCopter, "设置Hold失败", null);
                }
                return await copter.TakeoffAsync();
            });

            if (e != null)
            {
                var bt = (e as Button).DataContext as ActionButton;
                if (bt != null && bt.IsEnable == false)
                {
                    await TaskEx.Delay(1200);
                    bt.IsEnable = true;
                }
            }
            await ret;
        }
#endif



#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void ReloadWayline(FrameworkElement e)
        {
            var item = e.DataContext as CopterModel;

            var element = GetElementInListBox(e);
            if (element == null) return;
            var waylinePool = element.WaylinePool;
            if (waylinePool == null) return;

            var ret = await App.Current.MainWindow.ShowDialogForGeneralAskingAsync(item.Copter, $"确定重新加载航线吗？", TimeSpan.MinValue, TimeSpan.FromSeconds(40));
            if (!ret) return;

            ret = await waylinePool.SaveFlightTaskAsync();
            if (!ret)
            {
                App.Current.MainWindow.ShowDialogForShowToast(item.Copter, $"重新加载航线失败", WindowType.Common, "", 0, 0, "", TimeSpan.FromSeconds(3));
                return;
            }
            App.Current.MainWindow.ShowDialogForShowToast(item.Copter, $"重新加载航线成功", WindowType.Common, "", 0, 0, "", TimeSpan.FromSeconds(3));
        }
#endif

#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void RestoreWayline(FrameworkElement e)
        {
            var item = e.DataContext as CopterModel;

            var ret = await App.Current.MainWindow.ShowDialogForGeneralAskingAsync(item.Copter, $"确定恢复原来的航线吗？", TimeSpan.MinValue, TimeSpan.FromSeconds(40));
            if (!ret) return;

            try
            {
                await OpsHelper.SetDockingRing(item.Copter, DockState.DS_OPEN);
            }
            catch { }
            var b = await item.Copter.Task_RestoreAsync();
            if (!b)
                App.Current.MainWindow.ShowDialogForShowToast(item.Copter, $"恢复原来的航线失败", WindowType.Common, "", 0, 0, "", TimeSpan.FromSeconds(3));
        }
#endif

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowPresetActionMenu(FrameworkElement element)
        {
            LogHelper.MainLog.Debug("编辑预设动作菜单按钮");

            var item = element.DataContext as CopterModel;
            if (item != null)
            {
                var context = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<CopterConfigViewModel>();
                context.SelectedCopterEty = item;

                PopupPlacementTarget = element;
                IsOpenPopup = true;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowPresetActionMenuForItem(FrameworkElement element)
        {
            LogHelper.MainLog.Debug("编辑预设动作菜单按钮");

            var item = element.DataContext as CopterModel;
            if (item != null)
            {
                var context = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<CopterConfigViewModel>();
                context.SelectedCopterEty = item;

                PopupPlacementTarget = element;
                IsOpenPopup = true;
            }
        }


#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void CirclePatrol(FrameworkElement element)
        {
            var ety = element.DataContext as CopterModel;
            if (ety == null) return;

            var copter = ety.Copter as EHCopter;
            if (copter == null) return;

            var ret = await copter.CirclePatrolAsync();
            if (!ret)
            {
                PrireRaMessageBox.Show("绕点飞行失败", "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
            }

        }
#endif

#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void StartSweepAndSpraySimulation(FrameworkElement element)
        {
            var ety = element.DataContext as CopterModel;
            if (ety == null) return;

            var copter = ety.Copter as EHCopter;
            if (copter == null) return;

            var ret = await copter.StartSweepAndSpraySimulationAsync(null, null);

            if (!ret)
            {
                PrireRaMessageBox.Show("开始任务模拟失败", "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
            }
        }
#endif


        [MethodImpl(MethodImplOptions.NoInlining)]
        void OpenPidSettingWindow(FrameworkElement element)
        {
            LogHelper.MainLog.Debug("启动PID参数窗口");

            if (element == null || SelectedCopterEty == null
                || SelectedCopterEties.Count != 1
                || SelectedCopterEty.PIDParams == null)
                return;

            var pidViewModel = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<CopterPIDSettingViewModel>();
            pidViewModel.SelectedCopterEty = SelectedCopterEty;

            var user = new CopterPIDSettingView4
            {
                DataContext = pidViewModel
            };

            Window win = Window.GetWindow(element);
            if (win.Owner != null) win = win.Owner;

            var win2 = new WinCommon4
            {

                Content = user,
                Owner = win,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            win2.ShowDialog();
            user.DataContext = null;
            win2.Content = null;
            pidViewModel.SelectedCopterEty = null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void OpenTerrainHeightDataFiles()
        {
            LogHelper.MainLog.Debug("打开地形高度数据文件");
            var ety = SelectedCopterEty;
            if (ety == null) return;

            var copter = ety.Copter as CopterImplSharedPart;
            if (copter == null) return;

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.DefaultExt = "enhd";
            openFileDialog.Filter = @"File (*.enhd)|*.enhd";//信息检索打开文件匹配项
            openFileDialog.Multiselect = true;

            var ret2 = openFileDialog.ShowDialog();
            if (ret2 != true) return;

            LogHelper.MainLog.Debug(string.Join("\n", openFileDialog.FileNames));
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        void LocateToSelectedCopter()
        {
            LogHelper.MainLog.Debug("定位到直播保存位置");
            var gpsModel = SelectedCopter;
            if (gpsModel == null)
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("NoUavSelected"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                return;
            }
            double lat = gpsModel.Latitude, lng = gpsModel.Longitude;
            MyGMapControl.ConverterLatLng(ref lat, ref lng, GpsDataType.WGS84, GpsDataType.GCJ02);
            MapView.Position = new GMap.NET.PointLatLng(lat, lng);

            _preUiOperationTime = DateTime.Now.AddSeconds(-12);
        }

        //投送栓
#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void TransferPin(NewNameChangedEventArgs e)
        {
            try
            {
                CopterModel et = SelectedCopterEty;
                if (et == null) return;
                var copter = et.Copter as CopterImplSharedPart;
                if (copter == null) return;
                var copter2 = copter as EHCopter;
                if (copter2 == null) return;

                copter.Task_TransferPin(Convert.ToUInt16(e.NewName),ServoPinState.Open);
            }
            catch (PrireRa.Copters.Exceptions.CopterException ce)
            {
                PrireRaMessageBox.Show(ce.ToString(), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                PrireRaMessageBox.Show(ex.ToString(), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
            }
        }
#endif


#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void ReadCraftModel()
        {
            CopterModel et = SelectedCopterEty;
            if (et == null) return;
            var c = et.Copter as EHCopter2;
            ushort idx = 0;
            float speed = 8f;
            var ret = await c.GetCraftModel(out idx, out speed);
        }
#endif

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseImportWayLinePopup()
        {
            CopterModel et = SelectedCopterEty;
            if (et != null)
                et.IsShowImportWayLinePopup = false;
        }

#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void ImportWayLine(WayLine srcWayLine)
        {
            CopterModel et = SelectedCopterEty;
            if (et == null) return;
            if (et.Copter == null) return;

            var copter = et.Copter as EHCopter;
            if (copter == null) return;

            foreach (var fp in srcWayLine.GetFlightPathsWithoutReferencePointBuilder())
            {
                await copter.Import(fp);
            }
        }
#endif


#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void ReadWayLinePoolFromCopter()
        {
            CopterModel et = SelectedCopterEty;
            if (et == null) return;
            if (et.Copter == null) return;

            var copter = et.Copter as EHCopter;
            if (copter == null) return;

            var m = new WayLinePool();
            await m.ImportFromCopterAsync(copter);

            var n = new WayLinePool2();
            await n.RequestAsync(copter);
        }
#endif


#if FLIGHTCONTROL_UNBUILT // uncalled; needs members that exist nowhere in the repo (README: parts under #if)
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void ClearLastExceptionAndCancel(UIElement e)
        {
            try
            {
                CopterModel et = SelectedCopterEty;
                if (et == null)
                {
                    PrireRaMessageBox.Show(App.LangMgr.GetResource("NoUavSelected"), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
                    return;
                }

                var exx = et.Copter.GetLastException();
                if (exx != null)
                {
                    var code = exx.Code;
                    switch (code)
                    {
                        case CopterExceptionCode.PostureCalibrationPitchRollError:
                            await et.Copter.ClearLastExceptionAsync(et.Copter.State);
                            break;
                    }
                    et.Copter.SetLastException(null);
                }

                if (et.Copter.IsControlDamaged)
                    await et.Copter.ControlCancelAsync(true);

                if (et.Copter.IsMissionCancellable)
                    await et.Copter.MissionCancelAsync(true);


            }
            catch (PrireRa.Copters.Exceptions.CopterException ce)
            {
                PrireRaMessageBox.Show(ce.ToString(), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                PrireRaMessageBox.Show(ex.ToString(), "", PrireraMessageBoxButton.Close, PrireraMessageBoxImage.Information);
            }
        }
#endif
    }
}
