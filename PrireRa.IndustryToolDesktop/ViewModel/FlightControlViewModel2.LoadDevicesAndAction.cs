/*
 * Command handlers that act on the currently selected copter. One asks its CopterModel to refresh
 * the load devices, and the other runs the shared _action against SelectedCopter.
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
using System.Timers;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    partial class FlightControlViewModel2
    {
        #region private method

        private async void ExecuteRefreshLoadDevicesCommand()
        {
            LogHelper.MainLog.Debug("刷新挂载设备");
            CopterModel copter = SelectedCopterEty;
            if (copter == null)
            {
                return;
            }
            await copter.RefreshLoadDevicesAsync(false);
        }

        private async void ExecuteActionCommand()
        {
            // Cancel any earlier action run before replacing the token, so only the newest DoWork
            // call holds a live one. On the first call _cts is null and nothing is cancelled.
            _cts?.Cancel();
            _cts = new System.Threading.CancellationTokenSource();
            await _action.DoWork(SelectedCopter, null, _cts);
        }

        #endregion

    }
}
