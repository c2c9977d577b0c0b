// Stand-in for WPF's PresentationCore (Mono runs no WPF): lets a view model that holds a brush or an element load under Mono.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows.Media
{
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

    // the way-line models draw their curves with path segments
    public abstract class PathSegment
    {
    }

    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromRgb(byte r, byte g, byte b) => new Color { A = 255, R = r, G = g, B = b };
    }
}

namespace System.Windows
{
    // the flight screen's view model holds an element (its side panel's placement target)
    public class UIElement
    {
    }

    public class RoutedEventArgs : EventArgs
    {
    }
}

namespace System.Windows.Input
{
    // the map view models' virtual handlers take these
    public class KeyEventArgs : RoutedEventArgs
    {
    }

    public class MouseButtonEventArgs : RoutedEventArgs
    {
    }

    public class TouchEventArgs : RoutedEventArgs
    {
    }

    // the map control's input handlers take these
    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public class StylusEventArgs : RoutedEventArgs
    {
    }

    public class ManipulationStartingEventArgs : RoutedEventArgs
    {
    }

    public class ManipulationStartedEventArgs : RoutedEventArgs
    {
    }

    public class ManipulationDeltaEventArgs : RoutedEventArgs
    {
    }

    public class ManipulationCompletedEventArgs : RoutedEventArgs
    {
    }

    // the map control's drag button
    public enum MouseButton
    {
        Left,
        Middle,
        Right,
        XButton1,
        XButton2,
    }
}
