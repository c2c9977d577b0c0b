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

    // the flight screen's view model keeps a text box to hand the keyboard focus to
    public class TextBox : Control
    {
    }

    // the flight screen's view model's commands take list boxes and their items
    public class ListBox : Control
    {
    }

    public class ListBoxItem : Control
    {
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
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

    // the program's message box answers with it
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
    }

    // the map view models' marks take an element
    public class FrameworkElement : UIElement
    {
    }
}
