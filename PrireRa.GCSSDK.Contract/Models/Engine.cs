/*
 * Holds nine engine readings as float properties on an EHObservableObject. Each getter returns its
 * private field, and each setter hands the property's name and a reference to that field to the
 * Set helper, so every write takes the same path. No property reads or changes another, and writes
 * need no particular order. A new instance starts with every reading at 0 because the constructor
 * assigns nothing.
 */
using System.Runtime.CompilerServices;
using PrireRa.Helpers;

namespace PrireRa.Models
{
    public class Engine : EHObservableObject
    {
        #region private Members

        /// <summary>
        /// Each field backs the property of the same name and is written only through that
        /// property's setter, so code that writes a field directly skips whatever Set does on
        /// assignment.
        /// </summary>
        private float _PropellerSpeed;
        private float _EngineSpeed;
        private float _OilPressure;
        private float _FuelPressure;
        private float _OilTemp;
        private float _WaterTemp;
        private float _FuelQty;
        private float _AirPressure;
        private float _Voltage;

        #endregion

        #region Public Members

        /// <summary>
        /// 螺旋桨转速
        /// </summary>
        public float PropellerSpeed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _PropellerSpeed; }
            // Set gets the field by ref so it can write the value itself; nameof keeps the passed
            // name in step with the property if it is renamed, and the same pattern is repeated
            // for every reading below.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(PropellerSpeed), ref _PropellerSpeed, value); }
        }

        /// <summary>
        /// 发动机转速
        /// </summary>
        public float EngineSpeed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _EngineSpeed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(EngineSpeed), ref _EngineSpeed, value); }
        }

        /// <summary>
        /// 滑油压强
        /// </summary>
        public float OilPressure
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _OilPressure; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(OilPressure), ref _OilPressure, value); }
        }

        /// <summary>
        /// 燃油压强
        /// </summary>
        public float FuelPressure
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _FuelPressure; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(FuelPressure), ref _FuelPressure, value); }
        }

        /// <summary>
        /// 滑油温度
        /// </summary>
        public float OilTemp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _OilTemp; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(OilTemp), ref _OilTemp, value); }
        }

        /// <summary>
        /// 水温
        /// </summary>
        public float WaterTemp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _WaterTemp; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(WaterTemp), ref _WaterTemp, value); }
        }

        /// <summary>
        /// 燃油数
        /// </summary>
        public float FuelQty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _FuelQty; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(FuelQty), ref _FuelQty, value); }
        }

        /// <summary>
        /// 进气压
        /// </summary>
        public float AirPressure
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _AirPressure; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(AirPressure), ref _AirPressure, value); }
        }

        /// <summary>
        /// 低压总线电压
        /// </summary>
        public float Voltage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Voltage; }
            // Voltage is a float like the other readings, so fractional values are kept as given
            // and no rounding or range check happens here.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(Voltage), ref _Voltage, value); }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// Nothing is set up here; all readings stay at the float default of 0 until their setters
        /// run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Engine()
        {
        }

        #endregion
    }
}
