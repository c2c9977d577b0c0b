// Stand-in for WPF's PresentationCore (Mono runs no WPF): lets a view model that holds a brush load under Mono.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    // the type of a map marker's shape (the circle and multi-point simple actions that CopterModel makes hold markers);
    // the circle action unhooks its centre marker's input events when it starts circling
    public class UIElement
    {
        public event Input.MouseEventHandler MouseMove;
        public event Input.MouseButtonEventHandler MouseLeftButtonDown, MouseLeftButtonUp;
        public event EventHandler<Input.TouchEventArgs> TouchDown, TouchMove, TouchUp;
        public event Input.StylusDownEventHandler PreviewStylusDown;
    }

    public class RoutedEventArgs : EventArgs
    {
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
    }

    public class TouchEventArgs : RoutedEventArgs
    {
    }

    public class StylusDownEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public delegate void StylusDownEventHandler(object sender, StylusDownEventArgs e);
}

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

    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromRgb(byte r, byte g, byte b) => new Color { A = 255, R = r, G = g, B = b };
    }
}
