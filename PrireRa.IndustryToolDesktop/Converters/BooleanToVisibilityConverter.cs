/*
 * Two ready-made boolean-to-visibility pairs: the first shows on true and collapses on false, the
 * inverse does the opposite.
 */
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Converters
{
    public class BooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public BooleanToVisibilityConverter() : base(Visibility.Visible, Visibility.Collapsed) { }
    }

    public class BooleanToVisibilityInverseConverter : BooleanConverter<Visibility>
    {
        public BooleanToVisibilityInverseConverter() : base(Visibility.Collapsed, Visibility.Visible) { }
    }
}
