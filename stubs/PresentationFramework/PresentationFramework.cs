// Stand-in for WPF's PresentationFramework (Mono runs no WPF): collection synchronisation for the bindings,
// which only a WPF binding would read, is kept as a lock per collection.
using System.Collections;
using System.Runtime.CompilerServices;

[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows.Data
{
    public static class BindingOperations
    {
        private static readonly ConditionalWeakTable<IEnumerable, object> Locks = new ConditionalWeakTable<IEnumerable, object>();

        public static void EnableCollectionSynchronization(IEnumerable collection, object lockObject)
        {
            Locks.Remove(collection);
            Locks.Add(collection, lockObject);
        }

        public static void DisableCollectionSynchronization(IEnumerable collection)
        {
            Locks.Remove(collection);
        }
    }
}

namespace System.Windows.Controls
{
    // the base of the map control a copter's map context names (no WPF control runs here)
    public class Control
    {
    }

    // a field of the circle simple action (CopterModel makes it)
    public class TextBox : Control
    {
    }
}

namespace System.Windows
{
    // the base of the program's App, whose static language manager the copter model's status-text path reads
    public class Application
    {
        public ResourceDictionary Resources { get; set; }

        protected virtual void OnStartup(StartupEventArgs e)
        {
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ResourceDictionary
    {
    }

    public class Window
    {
    }
}
