/*
 * Draws a gauge whose markers spread out on both sides of a middle index, negative below it and
 * positive from it upward. RefreshItems runs from the constructor and on every render. It derives
 * the marker count and each marker's lower bound from the angle and value ranges, and it creates
 * DashMarker2Model items only when the count changes. A change to Value flows through the base
 * class into UpdateValue, which lights markers between the middle and the value, turns the pointer
 * and picks its fill. The four Item…Background properties push brushes into existing markers on
 * the matching side.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// One-way converter: a non-NaN double becomes half its value, and anything else (NaN, null or
    /// a non-double) yields the boxed integer 70.
    /// </summary>
    public class HalfValueConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
        {
            if (value is double && !double.IsNaN((double)value))
            {
                return (double)value / 2;
            }
            return 70;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Only Convert is supported, so a binding that uses this converter cannot write back.
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Interaction logic for DashView2.xaml
    /// </summary>
    public partial class DashView2 : DashViewBase<DashMarker2Model>
    {
        /// <summary>
        /// A change updates PositiveBackground only on markers whose IsPositived is true, and
        /// negative-side markers keep theirs. Markers created later by RefreshItems read the
        /// current value. A non-Brush value becomes null through the as cast.
        /// </summary>
        public static readonly DependencyProperty ItemPositiveBackgroundProperty =
            DependencyProperty.Register(
                "ItemPositiveBackground",
                typeof(Brush),
                typeof(DashView2),
                new PropertyMetadata(Brushes.Blue, (s, e) =>
                {
                    if (s is DashView2 dashView2)
                    {
                        foreach (var item in dashView2.DashMarkers)
                        {
                            if (item.IsPositived)
                            {
                                item.PositiveBackground = e.NewValue as Brush;
                            }
                        }
                    }
                })
                );

        public static readonly DependencyProperty ItemPositiveReachedBackgroundProperty =
            DependencyProperty.Register(
                "ItemPositiveReachedBackground",
                typeof(Brush),
                typeof(DashView2),
                new PropertyMetadata(Brushes.White, (s, e) =>
                {
                    if (s is DashView2 dashView2)
                    {
                        foreach (var item in dashView2.DashMarkers)
                        {
                            if (item.IsPositived)
                            {
                                item.PositiveReachedBackground = e.NewValue as Brush;
                            }
                        }
                    }
                })
                );

        /// <summary>
        /// Same pattern as the positive brushes, but applied only to markers whose IsPositived is
        /// false.
        /// </summary>
        public static readonly DependencyProperty ItemNegativeBackgroundProperty =
                    DependencyProperty.Register(
                        "ItemNegativeBackground",
                        typeof(Brush),
                        typeof(DashView2),
                        new PropertyMetadata(Brushes.Yellow, (s, e) =>
                        {
                            if (s is DashView2 dashView2)
                            {
                                foreach (var item in dashView2.DashMarkers)
                                {
                                    if (!item.IsPositived)
                                    {
                                        item.NegativeBackground = e.NewValue as Brush;
                                    }
                                }
                            }
                        })
                        );

        public static readonly DependencyProperty ItemNegativeReachedBackgroundProperty =
            DependencyProperty.Register(
                "ItemNegativeReachedBackground",
                typeof(Brush),
                typeof(DashView2),
                new PropertyMetadata(Brushes.Red, (s, e) =>
                {
                    if (s is DashView2 dashView2)
                    {
                        foreach (var item in dashView2.DashMarkers)
                        {
                            if (!item.IsPositived)
                            {
                                item.NegativeReachedBackground = e.NewValue as Brush;
                            }
                        }
                    }
                })
                );

        public Brush ItemPositiveBackground
        {
            get => (Brush)GetValue(ItemPositiveBackgroundProperty);
            set => SetValue(ItemPositiveBackgroundProperty, value);
        }

        public Brush ItemPositiveReachedBackground
        {
            get => (Brush)GetValue(ItemPositiveReachedBackgroundProperty);
            set => SetValue(ItemPositiveReachedBackgroundProperty, value);
        }

        public Brush ItemNegativeBackground
        {
            get => (Brush)GetValue(ItemNegativeBackgroundProperty);
            set => SetValue(ItemNegativeBackgroundProperty, value);
        }

        public Brush ItemNegativeReachedBackground
        {
            get => (Brush)GetValue(ItemNegativeReachedBackgroundProperty);
            set => SetValue(ItemNegativeReachedBackgroundProperty, value);
        }

        /// <summary>
        /// Dead zone for UpdateValue: when the absolute value is below this, the pointer returns to
        /// centre and every marker is hidden. With the default 0.0 no value falls inside it.
        /// </summary>
        public static readonly DependencyProperty DeltaToAvoidProperty =
            DependencyProperty.Register(
                nameof(DeltaToAvoid),
                typeof(double),
                typeof(DashView2),
                new PropertyMetadata(0.0));

        public double DeltaToAvoid
        {
            get => (double)GetValue(DeltaToAvoidProperty);
            set => SetValue(DeltaToAvoidProperty, value);
        }

        public DashView2()
        {
            // InitializeComponent must run first so that itemsControl exists, and RefreshItems
            // then builds the markers before the first render.
            InitializeComponent();
            RefreshItems();

            // Makes the item control's bindings resolve against this view's properties rather than
            // against an inherited data context.
            itemsControl.DataContext = this;            
        }

        protected override void RefreshItems()
        {
            // With the defaults StartAngle 0, EndAngle 270 and EachAngle 10, count is Round(27) =
            // 27. With MaxValue 27 and MinValue 0, eachValue is 1 and middleIndex is 13.
            int count = (int)Math.Round((EndAngle - StartAngle) / EachAngle, 0);
            double eachValue = (MaxValue - MinValue) / count;
            int middleIndex = count / 2;

            // The collection is rebuilt only when the count changes. Otherwise the existing
            // markers keep their brushes, opacity and side, and only MinValue is recomputed.
            if (DashMarkers.Count != count)
            {
                // Opacity grows by this step per index away from the middle, from StartOpacity 0.6
                // at middleIndex up to 1.0 at a distance of middleIndex. Example: 0.4 / 13 ≈
                // 0.031, so index 13 gets 0.6 and index 0 gets 1.0.
                _deltaOpacity = 0.4 / middleIndex;
                DashMarkers.Clear();
                for (int i = 0; i < count; i++)
                {
                    double minValue;
                    bool isPositive;
                    // Bounds below the middle step down from zero, and bounds from the middle up
                    // start at zero. With eachValue 1 and middleIndex 13, index 0 gets -12,
                    // indices 12 and 13 both get 0, and index 26 gets 13.
                    if (i < middleIndex)
                    {
                        minValue = eachValue * (i - middleIndex + 1);
                        isPositive = false;
                    }
                    else
                    {
                        minValue = eachValue * (i - middleIndex);
                        isPositive = true;
                    }
                    var opacity = StartOpacity + _deltaOpacity * Math.Abs(i - middleIndex);

                    DashMarkers.Add(new DashMarker2Model()
                    {
                        PositiveBackground = ItemPositiveBackground,
                        PositiveReachedBackground = ItemPositiveReachedBackground,
                        MinValue = minValue,
                        NormalOpacity = opacity,
                        NegativeBackground = ItemNegativeBackground,
                        NegativeReachedBackground = ItemNegativeReachedBackground,
                        IsPositived = isPositive
                    });
                }
            }
            else
            {
                // Same lower-bound formula as the rebuild branch, so a changed value range
                // re-spreads the existing markers without recreating them.
                for (int i = 0; i < count; i++)
                {
                    double minValue;
                    if (i < middleIndex)
                    {
                        minValue = eachValue * (i - middleIndex + 1);
                    }
                    else
                    {
                        minValue = eachValue * (i - middleIndex);
                    }

                    DashMarkers[i].MinValue = minValue;
                }
            }

            // Centre angle minus half a marker step: 270 / 2 - 10 / 2 = 130 with the defaults.
            // Every refresh puts the pointer back here with its normal fill.
            AngleOfPointer = (EndAngle - StartAngle) / 2 - EachAngle / 2;
            FillOfPointer = PointerNormalFill;
        }

        protected override void UpdateValue(double value)
        {
            // Example used below: MaxValue 27 and MinValue -27 give count 27, eachValue 2 and
            // middleValue 0. Bounds then run -24 to 0 for indices 0 to 12 and 0 to 26 for indices
            // 13 to 26.
            double middleValue = (MaxValue + MinValue) / 2;
            var isPointerGoted = false;
            // Values whose magnitude is below DeltaToAvoid fall through to the else branch, which
            // centres the pointer and clears every marker.
            if (Math.Abs(value) >= DeltaToAvoid)
            {
                if (value >= middleValue)
                {
                    // Scans from the top marker down. The first marker whose bound is at or above
                    // middleValue and not above value becomes the reached one, and the
                    // positive-half markers after it are shown but not reached. For value 7,
                    // indices 26 to 17 stay hidden, index 16 (bound 6) is reached, and indices 15
                    // to 13 are shown.
                    for (int i = DashMarkers.Count - 1; i >= 0; i--)
                    {
                        var model = DashMarkers[i];
                        if (!isPointerGoted
                            && value >= model.MinValue
                            && model.MinValue >= middleValue)
                        {
                            // When value equals middleValue exactly, the matching marker is
                            // neither reached nor shown.
                            model.IsReached = (value == middleValue ? false : true);
                            model.IsShowed = (value == middleValue ? false : true);
                            isPointerGoted = true;
                        }
                        else
                        {
                            // The index check keeps index 12 hidden in the example, even though
                            // its bound 0 also passes the value test.
                            model.IsShowed = (isPointerGoted && model.MinValue >= middleValue && i >= DashMarkers.Count / 2);
                            model.IsReached = false;
                        }
                    }
                }
                else
                {
                    // Mirror scan from the bottom marker up. The first marker whose bound is above
                    // value and not above middleValue becomes the reached one, and the
                    // negative-half markers after it are shown. For value -5, indices 0 to 9 stay
                    // hidden, index 10 (bound -4) is reached, indices 11 and 12 are shown, and
                    // index 13 fails the index check.
                    for (int i = 0; i < DashMarkers.Count; i++)
                    {
                        var model = DashMarkers[i];
                        if (!isPointerGoted
                            && value < model.MinValue
                            && model.MinValue <= middleValue)
                        {
                            model.IsReached = true;
                            model.IsShowed = true;
                            isPointerGoted = true;
                        }
                        else
                        {
                            model.IsShowed = (isPointerGoted && model.MinValue <= middleValue && i < DashMarkers.Count / 2);
                            model.IsReached = false;
                        }
                    }
                }

                // The clamp runs after the markers are set, so it bounds only the pointer angle,
                // to the range -MaxValue to MaxValue.
                if (value > MaxValue)
                {
                    value = MaxValue;
                }
                else if (value < -MaxValue)
                {
                    value = -MaxValue;
                }

                // Maps value linearly onto the sweep, offset from the centre angle. For value 7 in
                // the example: 7 / 54 * 270 + 135 - 5 = 165.
                AngleOfPointer = (value) / (MaxValue - MinValue) * (EndAngle - StartAngle) + (EndAngle - StartAngle) / 2 - EachAngle / 2;

                if (value >= middleValue)
                {
                    FillOfPointer = PointerNormalFill;
                }
                else
                {
                    FillOfPointer = PointerWarningFill;
                }
            }
            else
            {
                AngleOfPointer = (EndAngle - StartAngle) / 2 - EachAngle / 2;
                FillOfPointer = PointerNormalFill;
                foreach (var item in DashMarkers)
                {
                    item.IsShowed = false;
                    item.IsReached = false;
                }
            }
        }
    }
}
