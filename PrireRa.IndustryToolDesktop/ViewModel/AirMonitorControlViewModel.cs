/*
 * Adds no behaviour beyond its base class. Initialization defers to the base view model and then
 * reports success whatever the base returned.
 */
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class AirMonitorControlViewModel : LoadControlViewModelBase, ICompassInterferencedDevice
    {
        public AirMonitorControlViewModel(System.Threading.SynchronizationContext uiContext, PrireRa.Copters.EHCopter.LoadDevice loadDevice) : base(uiContext, loadDevice)
        {
        }

        #region Implements TryInit

        public async override Task<bool> TryInit(CopterModel copterModel, CancellationToken token)
        {
            // The base result is discarded, so callers get true whenever the base initialization
            // finishes without throwing.
            await base.TryInit(copterModel, token);
            return true;
        }

        #endregion
    }
}
