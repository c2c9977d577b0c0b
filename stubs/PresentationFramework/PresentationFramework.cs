// Stand-in for WPF's PresentationFramework (Mono runs no WPF): collection synchronisation for the bindings,
// which only a WPF binding would read, is kept as a lock per collection; the element classes a way-line collection's
// map marker is built from (sizes only: nothing is drawn); a collection's default view keeps its sort descriptions
// and filter; a window is shown modally until it is closed, with no visual tree, and is among the application's
// windows while open; the program's message box is built from plain element classes (properties only: no layout,
// nothing drawn).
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

    // the setting panel's converters (the airframe's parameter view)
    public interface IMultiValueConverter
    {
        object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);
        object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture);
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
        public Predicate<object> Filter { get; set; }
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
        public event Input.MouseButtonEventHandler MouseDoubleClick;
        public Media.Brush Background { get; set; }
    }

    public class ContentControl : Control
    {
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
        public Media.Brush Background { get; set; }
    }

    public class Grid : Panel
    {
        public RowDefinitionCollection RowDefinitions { get; } = new RowDefinitionCollection();

        // no layout runs here: an element's row is not kept
        public static void SetRow(UIElement element, int value)
        {
        }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; } = new GridLength(1, GridUnitType.Star);
    }

    public sealed class RowDefinitionCollection : System.Collections.Generic.List<RowDefinition>
    {
    }

    // the program's message box (PrireRaMessageBox) and its dialog frame (WinCommon4) are built from these
    public enum Orientation { Horizontal, Vertical }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; } = Orientation.Vertical;
    }

    public class DockPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public double FontSize { get; set; }
        public FontWeight FontWeight { get; set; }
        public Media.Brush Foreground { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class Border : FrameworkElement
    {
        public Media.Brush Background { get; set; }
        public Media.Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public CornerRadius CornerRadius { get; set; }
    }

    // the message box's buttons, and the way-line start button that FlightControlViewModel2.StartWayLineCommand2 takes
    public class Button : Primitives.ButtonBase
    {
    }

    // the named parts of the map's GO mark (MarkOfGo) and of its altitude ruler (SlideRuler)
    public class ItemsControl : Control
    {
    }

    public class ScrollViewer : ContentControl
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

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public static readonly RoutedEvent ClickEvent = new RoutedEvent("Click");

        public event RoutedEventHandler Click;

        protected override void OnEventRaised(RoutedEventArgs e)
        {
            if (e.RoutedEvent == ClickEvent)
                Click?.Invoke(this, e);
        }
    }

    public class UniformGrid : Panel
    {
    }
}

namespace System.Windows.Documents
{
    public static class TextElement
    {
        // nothing is drawn here: the inherited text colour is not kept
        public static void SetForeground(DependencyObject element, Media.Brush value)
        {
        }
    }
}

namespace System.Windows
{
    // the base of the program's App, whose static language manager the copter model's status-text path reads
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        // the application of this domain (made by a test that needs one), its windows and its resources by key
        public static Application Current { get; private set; }
        public Window MainWindow { get; set; }
        public WindowCollection Windows { get; } = new WindowCollection();
        public ResourceDictionary Resources { get; set; }

        public object TryFindResource(object resourceKey) => Resources?[resourceKey];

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
        public double MinWidth { get; set; }
        public double MaxWidth { get; set; } = double.PositiveInfinity;
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;
        public bool UseLayoutRounding { get; set; }
        public object Tag { get; set; }   // the survey grid's marks carry their marker

        public object DataContext { get; set; }

        public event RoutedEventHandler Loaded { add { } remove { } }

        // no visual tree to be taken out of: an element counts as loaded
        public bool IsLoaded => true;
    }

    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum GridUnitType { Auto, Pixel, Star }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius)
        {
            TopLeft = uniformRadius;
        }

        public double TopLeft { get; }
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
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

    public enum WindowStyle { None, SingleBorderWindow, ThreeDBorderWindow, ToolWindow }
    public enum ResizeMode { NoResize, CanMinimize, CanResize, CanResizeWithGrip }

    // the open windows of the application (a window joins when made, leaves when closed)
    public sealed class WindowCollection : IEnumerable
    {
        private readonly Collections.Generic.List<Window> _windows = new Collections.Generic.List<Window>();

        public IEnumerator GetEnumerator() { lock (_windows) return _windows.ToList().GetEnumerator(); }
        internal void Add(Window window) { lock (_windows) _windows.Add(window); }
        internal void Remove(Window window) { lock (_windows) _windows.RemoveAll(w => ReferenceEquals(w, window)); }
    }

    public class Window : Controls.ContentControl
    {
        private readonly ManualResetEventSlim _closed = new ManualResetEventSlim();

        public Window()
        {
            Application.Current?.Windows.Add(this);
        }

        public Window Owner { get; set; }
        public WindowStartupLocation WindowStartupLocation { get; set; }
        public bool? DialogResult { get; set; }
        public SizeToContent SizeToContent { get; set; }
        public WindowStyle WindowStyle { get; set; }
        public ResizeMode ResizeMode { get; set; }
        public bool AllowsTransparency { get; set; }

        public event CancelEventHandler Closing;

        // an element's window: no visual tree here, so only a window is its own
        public static Window GetWindow(DependencyObject dependencyObject) => dependencyObject as Window;

        public void Close()
        {
            var e = new CancelEventArgs();
            Closing?.Invoke(this, e);
            if (!e.Cancel)
            {
                Application.Current?.Windows.Remove(this);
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
