/*
 * View model for a load device that adds no members of its own and passes the UI synchronization
 * context and load device straight to the LoadControlViewModelBase constructor.
 */
using PrireRa.ImageControl;
using PrireRa.IndustryToolDesktop.Models;
using GalaSoft.MvvmLight.CommandWpf;
using System.CodeDom.Compiler;
using System.Drawing.Imaging;
using System.Windows;
using System.Runtime.CompilerServices;
using static PrireRa.Copters.EHCopter;
using System.Threading;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class RadarControlViewModel : LoadControlViewModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RadarControlViewModel(SynchronizationContext uiContext, LoadDevice loadDevice) :
            base(uiContext, loadDevice)
        {
        }
    }
}
