/*
 * Flight command handlers for the selected copter: pause, continue, hover, lock and opening the
 * landing gear. Each one reads the selection once and does nothing when it is null or of the wrong
 * kind. Pause chooses between a guided pause on an EHCopter and the HoverCommand path. Both the
 * guided pause and lock then stop the mission queue monitor.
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

        private async void ExecutePauseCommand()
        {

            CopterModel copter = SelectedCopterEty;
            if (copter != null &&
                copter.Copter is CopterImplSharedPart copterImpl)
            {
                LogHelper.MainLog.Debug("对响应指令client_pause_flight的处理客户端还需优化，目前对于新飞控直接发送client_guided");
                // The guided pause is used only when IsNewFCS is true and the type is one of the
                // six listed. A new-FCS copter of any other type, and every old-FCS copter, goes
                // through HoverCommand instead.
                if (copterImpl.IsNewFCS &&
                ((copterImpl.CopterType == PrireRaCopterType.Z30) ||
                  (copterImpl.CopterType == PrireRaCopterType.Z50) ||
                  (copterImpl.CopterType == PrireRaCopterType.EH216S) ||
                  (copterImpl.CopterType == PrireRaCopterType.EH184) ||
                  (copterImpl.CopterType == PrireRaCopterType.EH216) ||
                  (copterImpl.CopterType == PrireRaCopterType.AV230)))
                {
                    // A CopterImplSharedPart that is not an EHCopter skips the pause call but
                    // still has its mission queue monitor stopped.
                    if (copterImpl is EHCopter eh) await eh.PauseGuidedAsync();
                    copter.MissionQueueManager?.StopMonitor();
                }
                else
                {
                    HoverCommand.Execute(null);
                }
                // Runs after either branch: a GeoGuard monitor that is both enabled and paused is
                // resumed.
                if (copter.GeoGuardMonitor.IsEnabled && copter.GeoGuardMonitor.IsPaused)
                {
                    copter.GeoGuardMonitor.Continue();
                }
            }
        }

        private async void ExecuteContinueCommand()
        {
            CopterModel copter = SelectedCopterEty;
            if (copter != null && copter.Copter is CopterImplSharedPart copterImpl)
            {
                if (copterImpl is EHCopter eh) await eh.ContinueGuidedAsync();
            }
        }

        private async void ExecuteFlightHoverCommand()
        {
            CopterModel copterModel = SelectedCopterEty;
            if (copterModel != null && copterModel.Copter is CopterImplSharedPart copterImpl)
            {
                LogHelper.MainLog.Debug("执行悬停");
                await copterImpl.HoverAsync();
            }
        }

        private async void ExecuteUnLockConfirmCommand()
        {
            CopterModel copterModel = SelectedCopterEty;
            if (copterModel == null)
            {
                return;
            }
            // Direct cast, so the Copter must implement ICopterActionsSharedByCopterManager. The
            // monitor is stopped only after LockAsync completes.
            await ((ICopterActionsSharedByCopterManager)copterModel.Copter).LockAsync();
            copterModel.MissionQueueManager?.StopMonitor();
        }

        #region 接飞腿

        private async void ExecuteOpenLandGearCommand()
        {

            EHCopter eHCopter = SelectedCopter as EHCopter;
            if (eHCopter != null)
            {
                // Landing-gear operations stay disabled while the command is sent and for one more
                // second afterwards.
                IsCanOperationTheFeet = false;
                await eHCopter.OpenLandGear(null);
                await Task.Delay(1000); // 等待开始进行中动作
                IsCanOperationTheFeet = true;
            }
        }
        #endregion

        #endregion
    }
}
