/*
 * Handlers that read the flight controller's parameters, unlock an EHCopter and take off, each
 * acting on SelectedCopterEty. Reading parameters first checks that the copter is still connected
 * and that its FSParamsCache is the one selected in the view. It then fills Params one name at a
 * time, with IsReadingParams and IsWrittingParams set for the whole run. Unlock makes up to two
 * attempts one second apart, and takeoff needs confirmation through a slider window before it
 * clamps the altitude.
 */
using CommonServiceLocator;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Actions;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.Views;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;
using MissionPlanner.Utilities;
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    partial class FlightControlViewModel2
    {
        #region private method

        /// <summary>
        /// 读取飞控的参数
        /// 
        /// 此方法容易发生Timeout异常
        /// </summary>
        private async void ExecuteReadParamsCommand()
        {
            LogHelper.MainLog.Debug("开始获得参数");
            CopterModel copterModel = SelectedCopterEty;
            if (copterModel == null)
            {
                return;
            }
            var copter = copterModel.Copter;
            // A FakeCopter is never queried; the flags are reset and the read reports no success.
            if (copter is FakeCopter)
            {
                IsReadingParams = false;
                IsWrittingParams = false;
                IsGetParamListSuccess = false;
                return;
            }
            // Any of these means the selection is stale, so the read stops with a message and
            // clears all three flags.
            if (!copter.IsConnected || !copter.IsAbsolutelyConnected || copterModel.FSParamsCache != SelectedFSParams)
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("载具信息已经变更，请重新选择载具"));
                IsGetParamListSuccess = false;
                LogHelper.MainLog.Debug("结束获得参数，载具信息已经变更");
                IsReadingParams = false;
                IsWrittingParams = false;
                return;
            }
            IsReadingParams = true;
            IsWrittingParams = true;
            // Build the Params list for this copter type before any values are fetched.
            InitParamNameListByCopterType(copterModel);
            try
            {
                IsGetParamListSuccess = false;
                copterModel.FSParamsCache.IsInitializating = true;
                // Zero every value first, so parameters not reached before a timeout show 0 rather
                // than older values.
                foreach (var item in Params)
                {
                    item.Value = 0;
                }
                foreach (var item in Params)
                {
                    // Reads are sequential, each with a 5000 timeout argument. A TimeoutException
                    // on any one ends the loop and jumps to the catch; no other exception type is
                    // caught here.
                    item.Value = await copter.GetParamAsync(item.Name, 5000);
                }
                copterModel.FSParamsCache.IsInitializating = false;
                IsGetParamListSuccess = true;
                LogHelper.MainLog.Debug("结束获得参数");
            }
            catch (System.TimeoutException)
            {
                PrireRaMessageBox.Show(App.LangMgr.GetResource("参数读取失败"));
                IsGetParamListSuccess = false;
                LogHelper.MainLog.Debug("结束获得参数" + "，失败");
            }
            // The busy flags are cleared after both success and timeout.
            IsReadingParams = false;
            IsWrittingParams = false;
        }

        /// <summary>
        /// 解锁飞机
        /// </summary>
        private async void ExecuteUnlockCommand()
        {
            CopterModel copter = SelectedCopterEty;
            if (copter == null)
            {
                return;
            }
            var commandCopter = copter.Copter;

            if (!(commandCopter is EHCopter eHCopter))
            {
                return;
            }
            if (eHCopter.State == CopterState.SimFC) return; // 模拟载具默认锁定了，调模拟器去解锁 ECheck 可能也会有问题
            if (eHCopter.IsUnlocked)
            {
                // 如果控制状态中已经解锁了就不应该进入解锁阶段
                return;
            }
            LogHelper.MainLog.Debug("开始解锁" + copter.Name + "...");

            // Stop mission monitoring and hide both unlock controls before attempting.
            copter.MissionQueueManager?.StopMonitor();
            copter.IsShowSlideToUnlockView = false;
            copter.IsShowUnlockButton = false;

            // Channel 6 is copied only when IsAllowModifyChannel6 is set, while channel 7 is
            // always copied when an ImageViewModel is present.
            if (copter.ImageViewModel is ImageViewModel imageViewModel)
            {
                if (copter.IsAllowModifyChannel6)
                {
                    eHCopter.DesiredChannel6 = imageViewModel.DesireChannel6;
                }
                eHCopter.DesiredChannel7 = imageViewModel.DesireChannel7;
            }
            // Trace: the count starts at 2, one attempt and a 1 s wait bring it to 1, and if the
            // copter is still locked a second attempt brings it to 0 and ends the loop. The loop
            // exits earlier once ArmState is Unlocked or IsUnlocked is true.
            int overTimeCount = 2;
            do
            {
                await eHCopter.UnlockAsync();
                await Task.Delay(1000);
                overTimeCount--;
            }
            while ((eHCopter.ArmState != ArmStateType.Unlocked) &&
                (!eHCopter.IsUnlocked &&
                overTimeCount > 0));
            // Only IsUnlocked decides this, so a loop ended by ArmState alone still shows the
            // button again.
            if (!eHCopter.IsUnlocked)
            {
                copter.IsShowUnlockButton = true;
            }
        }

        /// <summary>
        /// 起飞
        /// </summary>
        private async void ExecuteTakeOffCommand(System.Windows.UIElement e)
        {
            CopterModel copter = SelectedCopterEty;
            if (copter == null)
            {
                return;
            }
            // The confirmation window uses the host window, or that window's owner when there is
            // one.
            Window win = Window.GetWindow(e);
            if (win?.Owner != null)
            {
                win = win.Owner;
            }
            // Proceeds only on an explicit true result.
            if (ShowWinToExecuteWithSlider(copter, win) == true)
            {
                copter.MissionQueueManager?.StopMonitor();
                // Clamp to the minimum: Value 3 with MinValue 5 takes off at 5, while Value 20
                // stays 20.
                float takeOffAltitude = Math.Max(copter.TakeOffAltitude.Value, copter.TakeOffAltitude.MinValue);
                await TakeOff(takeOffAltitude);
            }
        }

        #endregion

    }
}
