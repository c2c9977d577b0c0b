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
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void RegisterAsViewModelLocator()
        {
            if (!SimpleIoc.Default.IsRegistered<ActionList>()) SimpleIoc.Default.Register<ActionList>(true);
            System.Threading.ThreadPool.SetMinThreads(32, 32);
        }
    }
}
