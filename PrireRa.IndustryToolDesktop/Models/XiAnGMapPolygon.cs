/*
 * Draws a named area polygon on the GMap WPF control and shows its name as a text label above the
 * shape through the WPF adorner layer. RegenerateShape styles the shape that the base class
 * builds. The first time an adorner layer is found above that shape, it creates one label adorner
 * and adds it to the layer. The nested adorner hosts one TextBlock as its only visual child, lays
 * it out within the adorned element and shifts it by stored offsets. Changing an offset asks the
 * layer to lay the adorner out again. The mouse enter and leave handlers turn the label's red
 * highlight on and off once the label exists.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GMap.NET.WindowsPresentation;
using GMap.NET;


namespace PrireRa.IndustryToolDesktop.Models
{
    public class XiAnGMapPolygon : GMapPolygon
    {
        public class XiAnAdnorner : Adorner
        {
            /// <summary>
            /// The single visual child, which is the TextBlock created in the constructor.
            /// </summary>
            private UIElement child;
            private double offsetLeft;
            private double offsetTop;
            private TextBlock _textBlock;

            /// <summary>
            /// Write-only: true gives the label a red background, and false sets the background to
            /// null so the area behind the label shows through.
            /// </summary>
            public bool IsMouseOver
            {
                set
                {
                    _textBlock.Background = value ? Brushes.Red : null;                    
                }
            }

            public XiAnAdnorner(UIElement adornedElement, Size size, Brush brush, string text)
                : base(adornedElement)
            {
                // The box size comes from the caller, so text that does not fit wraps inside it.
                // For example, RegenerateShape passes 200 by 35, so a long name wraps within a
                // 200-wide box.
                this._textBlock = new TextBlock{ Foreground = brush, Width = size.Width, Height = size.Height, TextWrapping = TextWrapping.Wrap, FontSize = 14, Text = text };
                this.child = _textBlock;
                // Registering the TextBlock as a visual child, together with VisualChildrenCount
                // and GetVisualChild, is what lets it take part in layout and rendering.
                AddVisualChild(this.child);
            }


            /// <summary>
            /// Appends a translation after the layer's usual transform, so offsets of 10 and -5
            /// draw the label 10 units right and 5 up.
            /// </summary>
            public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
            {
                GeneralTransformGroup result = new GeneralTransformGroup();
                result.Children.Add(base.GetDesiredTransform(transform));
                result.Children.Add(new TranslateTransform(this.offsetLeft, this.offsetTop));
                return result;
            }

            public double OffsetLeft
            {
                get
                {
                    return this.offsetLeft;
                }
                set
                {
                    this.offsetLeft = value;
                    UpdateLocation();
                }
            }

            /// <summary>
            /// Sets both offsets with a single layout update, where setting the two properties
            /// separately would cause two.
            /// </summary>
            public void SetOffsets(double left, double top)
            {
                this.offsetLeft = left;
                this.offsetTop = top;
                this.UpdateLocation();
            }

            public double OffsetTop
            {
                get
                {
                    return this.offsetTop;
                }
                set
                {
                    this.offsetTop = value;
                    UpdateLocation();
                }
            }

            /// <summary>
            /// The adorner's desired size is whatever the TextBlock wants within the constraint,
            /// which is bounded by its fixed width and height.
            /// </summary>
            protected override Size MeasureOverride(Size constraint)
            {
                child.Measure(constraint);
                return child.DesiredSize;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                // The child is given the whole final size that the adorner layer grants.
                child.Arrange(new Rect(finalSize));
                return finalSize;
            }

            /// <summary>
            /// The index is ignored because there is exactly one child, which matches the count of
            /// 1 below.
            /// </summary>
            protected override Visual GetVisualChild(int index)
            {
                return child;
            }

            protected override int VisualChildrenCount
            {
                get { return 1; }
            }

            /// <summary>
            /// Parent is an AdornerLayer only after the adorner has been added to one. Before that,
            /// a changed offset is only stored, and GetDesiredTransform reads it at the next
            /// layout.
            /// </summary>
            private void UpdateLocation()
            {
                var adornerLayer = Parent as AdornerLayer;
                if (adornerLayer != null)
                {
                    adornerLayer.Update(AdornedElement);
                }
            }


        }
        public string Name { get; protected set; }

        public XiAnGMapPolygon(IEnumerable<PointLatLng> points, string name)
            : base(points)
        {
            Name = name;
            

        }
        /// <summary>
        /// Created at most once per polygon. It stays null while no adorner layer is found, so each
        /// later RegenerateShape tries again.
        /// </summary>
        private XiAnGMapPolygon.XiAnAdnorner _dragAdorner;

        public override void RegenerateShape(GMapControl map)
        {
            base.RegenerateShape(map);
            if (map != null)
            {
                var shape = Shape as Shape;
                if (shape != null)
                {
                    shape.StrokeThickness = 1;
                    shape.Stroke = Brushes.White;
                    // The fill is blue with alpha 0x55, roughly one third opaque, so the map stays
                    // visible beneath the area.
                    shape.Fill = new SolidColorBrush(Color.FromArgb(0x55, 0x00, 0x7e, 0xff));


                    if (_dragAdorner == null)
                    {
                        // GetAdornerLayer returns null until the shape is in a visual tree with an
                        // adorner layer above it, which is why the result is checked before use.
                        AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(shape);
                        if (adornerLayer != null)
                        {
                            _dragAdorner = new XiAnGMapPolygon.XiAnAdnorner(shape, new Size(200, 35), Brushes.White, this.Name)
                                {
                                    Opacity=.8,
                                };
                            adornerLayer.Add(_dragAdorner);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the label highlight, and does nothing before the label has been created.
        /// </summary>
        private void Shape_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_dragAdorner != null)
            {
                _dragAdorner.IsMouseOver = false;
            }
        }

        private void Shape_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_dragAdorner != null)
            {
                _dragAdorner.IsMouseOver = true;
            }
        }




    }
}
