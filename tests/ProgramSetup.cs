using GalaSoft.MvvmLight.Ioc;
using PrireRa.IndustryToolDesktop.Actions;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace DorreVia.Tests
{
    internal static class ProgramSetup
    {
        /// <summary>
        /// What ViewModelLocator registers before any copter model exists: the missions' action list (a copter model's
        /// survey and panorama actions make missions in its constructor). And, for every test whatever its order: the
        /// actions and links block pool threads while they wait (as in the program); keep the simulations beside them ticking.
        /// And one address-change listener for the whole run: when the last one leaves (the status bar's Wi-Fi watch does),
        /// Mono 6.8 closes its netlink socket's descriptor but leaves the socket's handle and pending receive behind, which
        /// later read from and close whatever socket reuses that number (a drone's, an HTTP connection).
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterAsViewModelLocator()
        {
            if (!SimpleIoc.Default.IsRegistered<ActionList>()) SimpleIoc.Default.Register<ActionList>(true);
            System.Threading.ThreadPool.SetMinThreads(32, 32);
            System.Net.NetworkInformation.NetworkChange.NetworkAddressChanged += delegate { };
        }
    }
}
