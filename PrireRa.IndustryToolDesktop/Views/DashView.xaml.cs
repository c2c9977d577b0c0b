/*
 * Draws a dial gauge as a row of tick markers spread over an angle range, plus a pointer whose
 * angle and fill follow the current value. RefreshItems derives the marker count and value
 * thresholds from the angle and value ranges, and UpdateValue marks the highest marker at or below
 * the value as reached and shows every marker beneath it. Four brush dependency properties are
 * copied into each DashMarkerModel when markers are built and pushed into existing markers on
 * change. The brush each marker takes depends on its IsWarning flag, which is set from
 * WarningBeginValue at build time.
 */
using System;
using System.Windows;


using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PrireRa.IndustryToolDesktop.Views
{
    /// <summary>
    /// DashView.xaml 的交互逻辑
    /// </summary>
    public partial class DashView : DashViewBase<DashMarkerModel>
    {
        #region BindingProperty

        /// <summary>
        /// This plain property raises no notification and triggers no refresh. Markers read it only
        /// when RefreshItems rebuilds them, while UpdateValue reads it on every call to pick the
        /// pointer fill; null turns warnings off.
        /// </summary>
        public double? WarningBeginValue
        {
            get => _warningBeginValue;
            set
            {
                if (_warningBeginValue != value)
                {
                    _warningBeginValue = value;
                }
            }
        }
        private double? _warningBeginValue{ get; set; } = null; 

        public Brush ItemNormalBackground
        {
            get => (Brush)GetValue(ItemNormalBackgroundProperty);
            set => SetValue(ItemNormalBackgroundProperty, value);
        }
        public Brush ItemNormalReachedBackground
        {
            get => (Brush)GetValue(ItemNormalReachedBackgroundProperty);
            set => SetValue(ItemNormalReachedBackgroundProperty, value);
        }
        public Brush ItemWarningBackground
        {
            get => (Brush)GetValue(ItemWarningBackgroundProperty);
            set => SetValue(ItemWarningBackgroundProperty, value);
        }
        public Brush ItemWarningReachedBackground
        {
            get => (Brush)GetValue(ItemWarningReachedBackgroundProperty);
            set => SetValue(ItemWarningReachedBackgroundProperty, value);
        }


        #endregion


        #region DependencyProperty

        /// <summary>
        /// Each callback walks the existing markers and updates only the brush that matches a
        /// marker's warning state, so a marker never receives the other group's brush. Markers
        /// built later read the current value in RefreshItems, and a non-Brush value becomes null
        /// through the as-cast.
        /// </summary>
        public static readonly DependencyProperty ItemNormalBackgroundProperty =
            DependencyProperty.Register("ItemNormalBackground", typeof(Brush), typeof(DashView), new PropertyMetadata(Brushes.Blue, (s, e) =>
            {
                var view = s as DashView;
                if (view != null)
                {
                    foreach (var item in view.DashMarkers)
                    {
                        if (!item.IsWarning)
                        {
                            item.NormalBackground = e.NewValue as Brush;
                        }
                    }
                }
            }));
        public static readonly DependencyProperty ItemNormalReachedBackgroundProperty =
            DependencyProperty.Register("ItemNormalReachedBackground", typeof(Brush), typeof(DashView), new PropertyMetadata(Brushes.White, (s, e) =>
            {
                var view = s as DashView;
                if (view != null)
                {
                    foreach (var item in view.DashMarkers)
                    {
                        if (!item.IsWarning)
                        {
                            item.ReachedBackground = e.NewValue as Brush ;
                        }
                    }
                }
            }));
        /// <summary>
        /// Defaults are Blue for normal, White for normal reached, Orange for warning and Red for
        /// warning reached.
        /// </summary>
        public static readonly DependencyProperty ItemWarningBackgroundProperty =
            DependencyProperty.Register("ItemWarningBackground", typeof(Brush), typeof(DashView), new PropertyMetadata(Brushes.Orange, (s, e) =>
            {
                var view = s as DashView;
                if (view != null)
                {
                    foreach (var item in view.DashMarkers)
                    {
                        
                        if (item.IsWarning)
                        {
                            item.WarningBackground = e.NewValue as Brush;
                        }
                    }
                }
            }));
        public static readonly DependencyProperty ItemWarningReachedBackgroundProperty =
            DependencyProperty.Register("ItemWarningReachedBackground", typeof(Brush), typeof(DashView), new PropertyMetadata(Brushes.Red, (s, e) =>
            {
                var view = s as DashView;
                if (view != null)
                {
                    foreach (var item in view.DashMarkers)
                    {
                        
                        if (item.IsWarning)
                        {
                            item.WarningReachedBackground = e.NewValue as Brush;
                        }
                    }
                }
            }));

        #endregion

        public DashView()
        {
            InitializeComponent();
            try
            {
                // This runs before the parent applies XAML attribute values, so the first markers
                // take the default brushes and get later values through the property callbacks.
                // Any exception here is caught and ignored, leaving whatever markers were built.
                RefreshItems();
                // Bindings inside itemsControl resolve against this view's own properties instead
                // of the inherited DataContext.
                itemsControl.DataContext = this;
            }
            catch (Exception)
            {
            }

        }
        
        protected override void RefreshItems()
        {
            // One marker per EachAngle step: StartAngle -135, EndAngle 135 and EachAngle 10 give
            // count 27.
            var count = Math.Round((EndAngle - StartAngle) / EachAngle);
            // Value step per marker; MinValue 0 and MaxValue 270 with 27 markers give delta 10.
            var delta = (MaxValue - MinValue) / count;
            // A rebuild happens only when the count changes; otherwise brushes, opacity and
            // IsWarning stay as they are and only the thresholds are recomputed.
            if (DashMarkers.Count != count)
            {
                // Opacity rises linearly across the markers. For 27 markers each step is about
                // 0.0148, running from StartOpacity up to StartOpacity + 0.385.
                _deltaOpacity = 0.4 / count;
                DashMarkers.Clear();
                for (int i = 0; i < count; i++)
                {
                    // Thresholds start at 0 and step by delta regardless of MinValue. A marker is
                    // a warning marker when its threshold reaches WarningBeginValue, so with delta
                    // 10 a value of 200 makes markers 20 to 26 warnings.
                    var value = delta * i;
                    DashMarkers.Add(new DashMarkerModel() { NormalBackground = this.ItemNormalBackground, ReachedBackground = this.ItemNormalReachedBackground, WarningBackground = this.ItemWarningBackground, WarningReachedBackground = this.ItemWarningReachedBackground, MinValue = value, NormalOpacity = StartOpacity + _deltaOpacity * i ,IsWarning = WarningBeginValue != null && value >= WarningBeginValue.Value  });
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    DashMarkers[i].MinValue = delta * i;
                }
            }
            // Parks the pointer half a step before the first marker, the same offset UpdateValue
            // applies.
            AngleOfPointer = StartAngle - EachAngle / 2;
        }
        protected override void UpdateValue(double value)
        {

            bool one = false;
            // The scan runs from the highest threshold down: the first marker with MinValue <=
            // value is the tip, every marker below it is shown but not reached, and those above
            // are hidden. With delta 10 and value 35, marker 3 (threshold 30) is the tip, markers
            // 0 to 2 are shown and markers 4 to 26 are hidden.
            for (int i = DashMarkers.Count - 1; i >= 0; i--)
            {
                var item = DashMarkers[i];
                if (!one && value >= item.MinValue)
                {
                    // A value equal to _minValue leaves the tip neither reached nor shown, while
                    // markers below it are still shown.
                    item.IsReached = value != _minValue;
                    item.IsShowed = value != _minValue;
                    one = true;
                }
                else
                {
                    item.IsShowed =  one;
                    item.IsReached = false;
                }
            }
            // Clamping comes after the marker scan, which needs none because the top marker
            // already catches larger values. With MinValue 0 it stops the pointer at EndAngle -
            // EachAngle/2.
            if(value>MaxValue)
            {
                value = MaxValue;
            }
            // Value 35 with MinValue 0, MaxValue 270, StartAngle -135, EndAngle 135 and EachAngle
            // 10 gives 35/270*270 - 135 - 5 = -105 degrees.
            AngleOfPointer = value / (MaxValue - MinValue) * (EndAngle - StartAngle) + StartAngle - EachAngle / 2;
            // A null WarningBeginValue gives the normal fill for every value.
            if (WarningBeginValue == null || value < WarningBeginValue)
            {
                FillOfPointer = PointerNormalFill;
            }
            else
            {
                FillOfPointer = PointerWarningFill;
            }

        }

    }
    /// <summary>
    /// Holds observable per-tick state; each setter goes through Set with the property name, so
    /// bound UI sees the changes that DashView's brush callbacks and UpdateValue make.
    /// </summary>
    public class DashMarkerModel : DashMarkerModelBase
    {
        private bool _isWarning = false;
        private double _waringOpacity = 0;
        private Brush _normalBackground;
        private Brush _reachedBackground;
        private Brush _warningBackground;
        private Brush _warningReackedBackground;

        public double WarningOpacity
        {
            get => _waringOpacity;
            set => Set(nameof(WarningOpacity), ref _waringOpacity, value);
        }
        /// <summary>
        /// Set once per marker in RefreshItems, this flag decides which brush pair the DashView
        /// callbacks update for the marker.
        /// </summary>
        public bool IsWarning
        {
            get => _isWarning;
            set => Set(nameof(IsWarning), ref _isWarning, value);
        }
        public Brush NormalBackground
        {
            get => _normalBackground;
            set => Set(nameof(NormalBackground), ref _normalBackground, value);
        }
        public Brush ReachedBackground
        {
            get => _reachedBackground;
            set => Set(nameof(ReachedBackground), ref _reachedBackground, value);
        }
        public Brush WarningBackground
        {
            get => _warningBackground;
            set => Set(nameof(WarningBackground), ref _warningBackground, value);
        }
        public Brush WarningReachedBackground
        {
            get => _warningReackedBackground;
            set => Set(nameof(WarningReachedBackground), ref _warningReackedBackground, value);
        }
    }
}
