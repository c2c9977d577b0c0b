// Stand-in for WPF's PresentationCore (Mono runs no WPF): lets a view model that holds a brush, and a way-line
// collection with its map marker, load under Mono (types and the members they call only).
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    // the event type of an element's Loaded (raised by no visual tree here)
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
        public RoutedEventArgs()
        {
        }

        public RoutedEventArgs(RoutedEvent routedEvent)
        {
            RoutedEvent = routedEvent;
        }

        public RoutedEvent RoutedEvent { get; set; }
    }

    // an event an element raises by RaiseEvent (the program's message box's buttons: Click)
    public sealed class RoutedEvent
    {
        public RoutedEvent(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    // the program's message box's texts
    public struct FontWeight
    {
        internal int Weight;
    }

    public static class FontWeights
    {
        public static FontWeight Bold => new FontWeight { Weight = 700 };
    }

    public enum TextWrapping { WrapWithOverflow, NoWrap, Wrap }

    // how the program's dialogs size themselves
    public enum SizeToContent { Manual, Width, Height, WidthAndHeight }
}

namespace System.Windows.Media
{
    // the scale of the survey grid's start and end marks (MarkOfWayStartPoint/EndPoint), which SurveySimpleAction makes
    public sealed class ScaleTransform
    {
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
    }

    public abstract class Brush
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    // the named brushes the program's dialogs paint with
    public static class Brushes
    {
        public static SolidColorBrush Transparent => new SolidColorBrush(new Color());
        public static SolidColorBrush White => new SolidColorBrush(Color.FromRgb(255, 255, 255));
        public static SolidColorBrush Gray => new SolidColorBrush(Color.FromRgb(128, 128, 128));
        public static SolidColorBrush Red => new SolidColorBrush(Color.FromRgb(255, 0, 0));
    }

    // what the map-marker factory (MarkUpdateHelper.CreateGmapMarker) builds its picture markers from
    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public abstract class ImageSource
    {
    }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromRgb(byte r, byte g, byte b) => new Color { A = 255, R = r, G = g, B = b };
    }
}

namespace System.Windows.Media.Effects
{
    // the shadow of the program's dialog frame (WinCommon4)
    public abstract class Effect
    {
    }

    public sealed class DropShadowEffect : Effect
    {
        public Color Color { get; set; }
        public double BlurRadius { get; set; }
        public double ShadowDepth { get; set; }
        public double Opacity { get; set; }
    }
}

namespace System.Windows.Media
{
    // the path pieces a way-line collection hands the map (a collection's virtual method names it)
    public abstract class PathSegment
    {
    }
}

namespace System.Windows
{
    public enum Visibility { Visible, Hidden, Collapsed }

    // the element type the view models' commands take (login and firmware views) and a camera's video view field
    public class UIElement : DependencyObject
    {
        // as WPF's, an element made on a thread gives that thread its dispatcher (Mono's WindowsBase makes one only when
        // asked for, and an element's Dispatcher is null until then)
        public UIElement()
        {
            _ = Threading.Dispatcher.CurrentDispatcher;
        }

        public Visibility Visibility { get; set; }
        public bool IsHitTestVisible { get; set; } = true;   // the survey grid's marks
        public bool IsEnabled { get; set; } = true;          // the flight screen's start button, off while it starts

        // the circle action unhooks its centre marker's input events when it starts circling
        public event Input.MouseEventHandler MouseMove;
        public event Input.MouseButtonEventHandler MouseLeftButtonDown, MouseLeftButtonUp;
        public event EventHandler<Input.TouchEventArgs> TouchDown, TouchMove, TouchUp;
        public event Input.StylusDownEventHandler PreviewStylusDown;

        // the flight screen's map control (MyGMapControl) sets these, and its view model unhooks these handlers on disposal
        public bool Focusable { get; set; }
        public bool IsManipulationEnabled { get; set; }
        public event Input.MouseEventHandler PreviewMouseMove;
        public event Input.KeyEventHandler PreviewKeyDown;

        // the program's message box: its frame's shadow, whether the main window is on screen (never, here) to own it,
        // and its buttons' Click, raised here as WPF raises an element's routed event
        public Media.Effects.Effect Effect { get; set; }
        public bool IsVisible => false;

        public void RaiseEvent(RoutedEventArgs e) => OnEventRaised(e);

        protected virtual void OnEventRaised(RoutedEventArgs e)
        {
        }
    }
}

namespace System.Windows.Input
{
    // a map control's drag button (a field of the map control the way-line collections name)
    public enum MouseButton { Left, Middle, Right, XButton1, XButton2 }

    // the input handlers the program's map control overrides name these
    public class MouseEventArgs : RoutedEventArgs { }
    public class MouseButtonEventArgs : MouseEventArgs { }
    public class KeyEventArgs : RoutedEventArgs { }
    public class TouchEventArgs : RoutedEventArgs { }
    public class StylusEventArgs : RoutedEventArgs { }
    public class StylusDownEventArgs : RoutedEventArgs { }
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
    public delegate void StylusDownEventHandler(object sender, StylusDownEventArgs e);
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
    public class ManipulationStartingEventArgs : RoutedEventArgs { }
    public class ManipulationStartedEventArgs : RoutedEventArgs { }
    public class ManipulationDeltaEventArgs : RoutedEventArgs { }
    public class ManipulationCompletedEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Media
{
    // the voice alerter's sound-file player (no audio device here: nothing is played)
    public class MediaPlayer
    {
        public double Volume { get; set; }

        public void Open(Uri source)
        {
        }

        public void Play()
        {
        }

        public void Close()
        {
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; }
    }
}

namespace System.Windows.Interop
{
    // the type of USBPluginMonitor's window-message hook field, so that ViewModelLocator can create the monitor
    public class HwndSource
    {
    }
}
