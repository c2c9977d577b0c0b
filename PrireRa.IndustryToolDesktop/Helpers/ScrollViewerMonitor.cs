/*
 * Adds an attached property that runs a command when a ScrollViewer inside an element reaches its
 * vertical end. Setting AtEndCommand hooks the element's Loaded event. On load, the first
 * ScrollViewer found depth-first in the visual tree gets a ScrollChanged handler. That handler
 * reads the command from the element each time it runs, so later changes to the property take
 * effect without hooking again.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
namespace PrireRa.IndustryToolDesktop.Helpers
{
    public class ScrollViewerMonitor
    {
        public static readonly DependencyProperty AtEndCommandProperty = DependencyProperty.RegisterAttached("AtEndCommand", typeof(ICommand), typeof(ScrollViewerMonitor),
            new PropertyMetadata(OnAtEndCommandChanged));
        public static ICommand GetAtEndCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(AtEndCommandProperty);
        }

        public static void SetAtEndCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(AtEndCommandProperty, value);
        }

        public static void OnAtEndCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element)
            {
                // Removing before adding keeps repeated property changes from attaching the Loaded
                // handler more than once.
                element.Loaded -= Element_Loaded;
                element.Loaded += Element_Loaded;
            }
        }

        static void Element_Loaded(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            var scrollViewer = FindChild<ScrollViewer>(element);
            if (scrollViewer != null)
            {
                // The Loaded handler is detached only once a ScrollViewer is found, so the
                // ScrollChanged handler is added once; if none exists yet, the search runs again
                // on the next Loaded.
                element.Loaded -= Element_Loaded;
                scrollViewer.ScrollChanged += (scrollSender, scrollArgs) =>
                {
                    // ScrollableHeight > 0 stops content that fits without scrolling from firing
                    // the command; e.g. with ScrollableHeight 300 it fires once VerticalOffset
                    // reaches 300, and again on every further ScrollChanged while still at the
                    // end.
                    if ((scrollViewer.ScrollableHeight > 0) && (scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight))
                    {
                        ICommand command = GetAtEndCommand(element);
                        command?.Execute(null);
                    }
                };
            }
        }

        /// <summary>
        /// Depth-first search: a child's whole subtree is searched before its later siblings, the
        /// first match of type T wins, and null is returned when node is null or nothing matches.
        /// </summary>
        private static T FindChild<T>(DependencyObject node) where T : DependencyObject
        {
            if (node != null)
            {
                var length = VisualTreeHelper.GetChildrenCount(node);
                T res = null;
                for (int i = 0; i < length; i++)
                {
                    var child = VisualTreeHelper.GetChild(node, i);
                    if (!(child is T))
                    {
                        res = FindChild<T>(child);
                        if (res != null) break;
                    }
                    else
                    {
                        res = child as T;
                        break;
                    }
                }
                return res;
            }

            return default(T);
        }
    }
}
