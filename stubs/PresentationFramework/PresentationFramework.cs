// Stand-in for WPF's PresentationFramework (Mono runs no WPF): collection synchronisation for the bindings,
// which only a WPF binding would read, is kept as a lock per collection; the element classes a way-line collection's
// map marker is built from (sizes only: nothing is drawn); a collection's default view keeps its sort descriptions;
// a window is shown modally until it is closed, with no visual tree.
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;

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

    public static class CollectionViewSource
    {
        private static readonly ConditionalWeakTable<object, CollectionView> Views = new ConditionalWeakTable<object, CollectionView>();

        public static ICollectionView GetDefaultView(object source) => Views.GetValue(source, s => new ListCollectionView((IList)s));
    }

    public class CollectionView : ICollectionView
    {
        public CollectionView(IEnumerable collection) => SourceCollection = collection;

        public virtual SortDescriptionCollection SortDescriptions { get; } = new SortDescriptionCollection();
        public IEnumerable SourceCollection { get; }
        public IEnumerator GetEnumerator() => SourceCollection.GetEnumerator();
        public bool CanFilter => false;
        public bool CanGroup => false;
        public bool CanSort => true;
        public CultureInfo Culture { get; set; }
        public object CurrentItem => null;
        public int CurrentPosition => -1;
        public Predicate<object> Filter { get => null; set => throw new NotSupportedException(); }
        public ObservableCollection<GroupDescription> GroupDescriptions => null;
        public ReadOnlyObservableCollection<object> Groups => null;
        public bool IsCurrentAfterLast => false;
        public bool IsCurrentBeforeFirst => true;
        public bool IsEmpty => !GetEnumerator().MoveNext();
        public event EventHandler CurrentChanged { add { } remove { } }
        public event CurrentChangingEventHandler CurrentChanging { add { } remove { } }
        public event NotifyCollectionChangedEventHandler CollectionChanged { add { } remove { } }
        public bool Contains(object item) => ((IList)SourceCollection).Contains(item);
        public IDisposable DeferRefresh() => throw new NotSupportedException();
        public bool MoveCurrentTo(object item) => throw new NotSupportedException();
        public bool MoveCurrentToFirst() => throw new NotSupportedException();
        public bool MoveCurrentToLast() => throw new NotSupportedException();
        public bool MoveCurrentToNext() => throw new NotSupportedException();
        public bool MoveCurrentToPosition(int position) => throw new NotSupportedException();
        public bool MoveCurrentToPrevious() => throw new NotSupportedException();
        public void Refresh()
        {
        }
    }

    public class ListCollectionView : CollectionView
    {
        public ListCollectionView(IList list) : base(list)
        {
        }
    }
}

namespace System.Windows.Controls
{
    // the base of the map control a copter's map context names, and of 005's video player control (no WPF control runs here)
    public class Control : FrameworkElement
    {
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    // the way-line start button that FlightControlViewModel2.StartWayLineCommand2 takes
    public class Button : ContentControl
    {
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
    {
    }

    // a field of the circle simple action (CopterModel makes it)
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
        public object Tag { get; set; }   // the survey grid's marks carry their marker

        public object DataContext { get; set; }

        public event RoutedEventHandler Loaded { add { } remove { } }

        // no visual tree to be taken out of: an element counts as loaded
        public bool IsLoaded => true;
    }

    // the answer of the program's message box (PrireRaMessageBox.Show)
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public class StartupEventArgs : EventArgs
    {
    }

    // App.LangMgr's strings (MultiLanguageManager.GetResource looks a key up here)
    public class ResourceDictionary
    {
        private readonly Collections.Generic.Dictionary<object, object> _items = new Collections.Generic.Dictionary<object, object>();

        public bool Contains(object key) => _items.ContainsKey(key);

        public object this[object key]
        {
            get => _items.TryGetValue(key, out var value) ? value : null;
            set => _items[key] = value;
        }
    }

    public enum WindowStartupLocation
    {
        Manual,
        CenterScreen,
        CenterOwner,
    }

    public class Window : Controls.ContentControl
    {
        private readonly ManualResetEventSlim _closed = new ManualResetEventSlim();

        public Window Owner { get; set; }
        public WindowStartupLocation WindowStartupLocation { get; set; }
        public bool? DialogResult { get; set; }

        public event CancelEventHandler Closing;

        // an element's window: no visual tree here, so only a window is its own
        public static Window GetWindow(DependencyObject dependencyObject) => dependencyObject as Window;

        public void Close()
        {
            var e = new CancelEventArgs();
            Closing?.Invoke(this, e);
            if (!e.Cancel)
            {
                _closed.Set();
            }
        }

        // modal: returns once the window is closed (by another thread here, as no dispatcher runs)
        public bool? ShowDialog()
        {
            _closed.Wait();
            return DialogResult ?? false;
        }
    }
}
