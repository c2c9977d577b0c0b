/*
 * Per-marker colour state for the DashView2 gauge. It holds one pair of brushes for the positive
 * side, one pair for the negative side, and IsPositived to record which side the marker is on.
 * DashView2 sets all five when it creates a marker, and afterwards updates only the pair that
 * matches IsPositived. Every setter goes through the base class Set with its own property name.
 */
using System.Windows.Media;

namespace PrireRa.IndustryToolDesktop.Views
{
    public class DashMarker2Model : DashMarkerModelBase
    {
        private Brush _positiveBackground;
        private Brush _positiveReachedBackground;
        private Brush _negativeBackground;
        private Brush _negativeReachedBackground;
        /// <summary>
        /// Fixed when DashView2.RefreshItems creates the marker: true for indices at or past the
        /// middle index, false below it.
        /// </summary>
        private bool _isPositived;

        public Brush PositiveBackground
        {
            get => _positiveBackground;
            set => Set(nameof(PositiveBackground), ref _positiveBackground, value);
        }

        public Brush PositiveReachedBackground
        {
            get => _positiveReachedBackground;
            set => Set(nameof(PositiveReachedBackground), ref _positiveReachedBackground, value);
        }

        public Brush NegativeBackground
        {
            get => _negativeBackground;
            set => Set(nameof(NegativeBackground), ref _negativeBackground, value);
        }

        public Brush NegativeReachedBackground
        {
            get => _negativeReachedBackground;
            set => Set(nameof(NegativeReachedBackground), ref _negativeReachedBackground, value);
        }

        public bool IsPositived
        {
            get => _isPositived;
            set => Set(nameof(IsPositived), ref _isPositived, value);
        }
    }
}
