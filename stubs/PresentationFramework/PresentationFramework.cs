// Stand-in for WPF's PresentationFramework (Mono runs no WPF): collection synchronisation for the bindings,
// which only a WPF binding would read, is kept as a lock per collection; the element classes a way-line collection's
// map marker is built from (sizes only: nothing is drawn).
using System.Collections;
using System.Linq;
using System.Xml.Linq;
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
<<<<<<< HEAD
    // the base of the map control a copter's map context names (no WPF control runs here)
=======
    // the base of the map control a copter's map context names, and of 005's video player control (no WPF control runs here)
>>>>>>> w16
    public class Control : FrameworkElement
    {
    }

    public class ContentControl : Control
    {
<<<<<<< HEAD
        public object Content { get; set; }
    }

    // the base of the map marker views a way-line collection creates
    public class UserControl : ContentControl
    {
    }

    public class Image : FrameworkElement
    {
        public System.Windows.Media.ImageSource Source { get; set; }
        public System.Windows.Media.Stretch Stretch { get; set; }
    }

    public class UIElementCollection : System.Collections.Generic.List<UIElement>
    {
        public new int Add(UIElement element)
        {
            base.Add(element);
            return Count - 1;
        }
    }

    public class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; } = new UIElementCollection();
    }

    public class Grid : Panel
=======
    }

    public class UserControl : ContentControl
>>>>>>> w16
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

        // a view's generated InitializeComponent loads its markup here. The compiled markup can't be read under Mono:
        // the .xaml copied beside the tests under its path is read instead, and its root's sizes are set on the view
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var path = resourceLocator.OriginalString;
            path = path.Substring(path.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var file = IO.Directory.EnumerateFiles(baseDir, "*.xaml", IO.SearchOption.AllDirectories)
                .FirstOrDefault(f => string.Equals(f.Substring(baseDir.Length).Replace('\\', '/').TrimStart('/'), path, StringComparison.OrdinalIgnoreCase));
            if (file == null)
                return;
            foreach (var attribute in XElement.Load(file).Attributes())
            {
                var property = component.GetType().GetProperty(attribute.Name.LocalName);
                if (property != null && property.PropertyType == typeof(double))
                    property.SetValue(component, double.Parse(attribute.Value, Globalization.CultureInfo.InvariantCulture));
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        // unset, as in WPF, until the markup or the code gives a size
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ResourceDictionary
    {
    }

    public class Window
    {
        // no element is shown in a window here
        public static Window GetWindow(DependencyObject dependencyObject) =>
            dependencyObject == null ? throw new ArgumentNullException(nameof(dependencyObject)) : null;

        public bool? DialogResult { get; set; }

        public void Close()
        {
        }
    }

    public class FrameworkElement : UIElement
    {
    }
}
