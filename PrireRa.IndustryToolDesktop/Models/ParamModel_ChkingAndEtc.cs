/*
 * An observable parameter value with writing-state flags and a MinValue/MaxValue range. Value, the
 * flags and the bounds raise PropertyChanged through MvvmLight's Set, but Name is a plain
 * auto-property.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class ParamModel: ObservableObject
    {
        public string Name { get; set; }

        private float _Value;
        /// <summary>
        /// 参数值
        /// </summary>
        public float Value
        {
            get { return _Value; }
            set { Set(nameof(Value), ref _Value, value); }
        }

        private bool _IsEnabledWriting;
        public bool IsEnabledWriting
        {
            get { return _IsEnabledWriting; }
            set { Set(nameof(IsEnabledWriting), ref _IsEnabledWriting, value); }
        }

        /// <summary>
        /// Nullable, so it has three states, and it starts as null until something assigns true or
        /// false.
        /// </summary>
        private bool? _IsSucceedWriting;
        public bool? IsSucceedWriting
        {
            get { return _IsSucceedWriting; }
            set { Set(nameof(IsSucceedWriting), ref _IsSucceedWriting, value); }
        }

        private float _MinValue;
        public float MinValue
        {
            get { return _MinValue; }
            set { Set(nameof(MinValue), ref _MinValue, value); }
        }

        private float _MaxValue;
        public float MaxValue
        {
            get { return _MaxValue; }
            set { Set(nameof(MaxValue), ref _MaxValue, value); }
        }
        
        /// <summary>
        /// Writing starts enabled, and the bounds default to the full float range, so no limit
        /// applies until a caller narrows MinValue or MaxValue.
        /// </summary>
        public ParamModel()
        {
            IsEnabledWriting = true;
            MinValue = float.MinValue;
            MaxValue = float.MaxValue;
        }
    }
}
