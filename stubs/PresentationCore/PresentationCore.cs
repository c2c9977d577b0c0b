// Stand-in for WPF's PresentationCore (Mono runs no WPF): lets a view model that holds a brush, and a way-line
// collection with its map marker, load under Mono (types and the members they call only).
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    // the event type of an element's Loaded (raised by no visual tree here)
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }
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

    // what the map-marker factory (MarkUpdateHelper.CreateGmapMarker) builds its picture markers from
    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public abstract class ImageSource
    {
    }

    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromRgb(byte r, byte g, byte b) => new Color { A = 255, R = r, G = g, B = b };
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
        public Visibility Visibility { get; set; }
        public bool IsHitTestVisible { get; set; } = true;   // the survey grid's marks
        public bool IsEnabled { get; set; } = true;          // the flight screen's start button, off while it starts

        // the circle action unhooks its centre marker's input events when it starts circling
        public event Input.MouseEventHandler MouseMove;
        public event Input.MouseButtonEventHandler MouseLeftButtonDown, MouseLeftButtonUp;
        public event EventHandler<Input.TouchEventArgs> TouchDown, TouchMove, TouchUp;
        public event Input.StylusDownEventHandler PreviewStylusDown;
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
