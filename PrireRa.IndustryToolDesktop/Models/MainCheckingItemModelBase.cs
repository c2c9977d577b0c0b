/*
 * Abstract base for one check item that a view can bind to. Each property raises change
 * notification through MvvmLight's Set, with Name and Text passing their property name explicitly.
 * The two sub-item collections are created once in the constructor, and their references never
 * change. Derived classes do the checking in DoWork, which receives a cancellation source, and may
 * override UpdateIfInvalidValue.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Models
{
    public abstract class MainCheckingItemModelBase : GalaSoft.MvvmLight.ObservableObject
    {
        private string _name = default;
        public string Name
        {
            get => _name;
            set => Set(nameof(Name), ref _name, value);
        }

        private string _text = default;
        public string Text
        {
            get => _text;
            set => Set(nameof(Text), ref _text, value);
        }

        private bool _isInvaildValue = default;
        public bool IsInvaildValue
        {
            get => _isInvaildValue;
            set => Set(ref _isInvaildValue, value);
        }

        private bool _isConfirmed = default;
        public bool IsConfirmed
        {
            get => _isConfirmed;
            set => Set(ref _isConfirmed, value);
        }

        private float _percent = default;
        public float Percent
        {
            get => _percent;
            set => Set(ref _percent, value);
        }

        private bool _isChecking = default;
        public bool IsChecking
        {
            get => _isChecking;
            set => Set(ref _isChecking, value);
        }

        private bool _isInitializating = default;
        public bool IsInitializating
        {
            get => _isInitializating;
            set => Set(ref _isInitializating, value);
        }

        /// <summary>
        /// A plain List, so adding or removing sub-items raises no collection notification; only
        /// FailedSubItems below reports such changes to bindings.
        /// </summary>
        private readonly List<SubCheckingImteModel> _desireToCheckSubItems;
        public List<SubCheckingImteModel> DesireToCheckSubItems => _desireToCheckSubItems;

        private readonly ObservableCollection<SubCheckingImteModel> _failedSubItems;
        public ObservableCollection<SubCheckingImteModel> FailedSubItems => _failedSubItems;

        private CopterModel _copterEty;
        /// <summary>
        /// Any caller can set this, but only derived classes can read it, and setting it raises no
        /// change notification.
        /// </summary>
        public CopterModel CopterEty
        {
            protected get => _copterEty;
            set => _copterEty = value;
        }

        /// <summary>
        /// The base version does nothing, so it only has an effect when a derived class overrides
        /// it.
        /// </summary>
        public virtual void UpdateIfInvalidValue(SubCheckingImteModel subItem)
        {
        }

        protected MainCheckingItemModelBase()
        {
            _desireToCheckSubItems = new List<SubCheckingImteModel>();
            _failedSubItems = new ObservableCollection<SubCheckingImteModel>();
        }

        /// <summary>
        /// Implementations receive the source itself rather than a token, so they can both observe
        /// cancellation and trigger it.
        /// </summary>
        public abstract Task DoWork(System.Threading.CancellationTokenSource cts);
    }
}
