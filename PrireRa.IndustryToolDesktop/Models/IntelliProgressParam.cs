/*
 * Holds three bindable percentages for current, return and land progress. Each setter goes through
 * MVVM Light's Set, which raises property-changed only when the new value differs from the stored
 * one.
 */
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class IntelliProgressParam : ObservableObject
    {
        private float _currentPercent;
        public float CurrentPercent
        {
            get { return _currentPercent; }
            set { base.Set(ref _currentPercent, value); }
        }

        private float _returnPercent;
        public float ReturnPercent
        {
            get { return _returnPercent; }
            set { base.Set(ref _returnPercent, value); }
        }

        private float _landPercent;
        public float LandPercent
        {
            get { return _landPercent; }
            set { base.Set(ref _landPercent, value); }
        }
    }
}
