using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    // The image of a dragged list item that follows the mouse (ListBoxDragAndDropBehavior): a rectangle of the item's
    // size painted with the brush it is given, moved by SetOffsets. Written from its use.
    public class DragAdorner : Adorner
    {
        private readonly Rectangle _child;
        private double _left;
        private double _top;

        public DragAdorner(UIElement adornedElement, Size size, Brush brush) : base(adornedElement)
        {
            _child = new Rectangle { Width = size.Width, Height = size.Height, Fill = brush, IsHitTestVisible = false };
            IsHitTestVisible = false;
            AddVisualChild(_child);
        }

        public void SetOffsets(double left, double top)
        {
            _left = left;
            _top = top;
            (Parent as AdornerLayer)?.Update(AdornedElement);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _child;

        protected override Size MeasureOverride(Size constraint)
        {
            _child.Measure(constraint);
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _child.Arrange(new Rect(finalSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_left, _top));
            return result;
        }
    }
}
