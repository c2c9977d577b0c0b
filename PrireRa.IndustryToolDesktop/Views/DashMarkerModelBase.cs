using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Views
{
    // One marker of a dash (gauge) view: the value from which it counts as reached, its opacity, and whether it is
    // reached and shown. Written from its use in DashViewBase, DashView and DashView2.
    public abstract class DashMarkerModelBase : ObservableObject
    {
        private double _minValue;
        private double _normalOpacity;
        private bool _isReached;
        private bool _isShowed;

        public double MinValue
        {
            get => _minValue;
            set => Set(nameof(MinValue), ref _minValue, value);
        }

        public double NormalOpacity
        {
            get => _normalOpacity;
            set => Set(nameof(NormalOpacity), ref _normalOpacity, value);
        }

        public bool IsReached
        {
            get => _isReached;
            set => Set(nameof(IsReached), ref _isReached, value);
        }

        public bool IsShowed
        {
            get => _isShowed;
            set => Set(nameof(IsShowed), ref _isShowed, value);
        }
    }
}
