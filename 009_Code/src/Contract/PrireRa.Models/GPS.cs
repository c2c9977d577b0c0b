using System.Runtime.CompilerServices;
using PrireRa.Copters;
using PrireRa.Helpers;
using ProtectionRuntime = eKuS7MbFL8LqLnX6Gr.ekBUWa6FD92LbYK26j;
using ProtectedStrings = eRU6lxQTm5EVxiLl0l.eYYFwynypDVTSOkkgJ;

namespace PrireRa.Models
{
    public class GPS : SensorBase
    {
        #region private Members

        private byte _SatCount;
        private GpsFixType _GpsFixType;
        private float _GpsHdop;
        private float _Elevation;
        private float _HorizontalAccuracy;
        private float _VerticalAccuracy;
        private byte _CNOValue1;
        private byte _CNOValue2;
        private byte _CNOValue3;
        #endregion

        #region Public Members

        /// <summary>
        /// 高度
        /// </summary>
        public float Elevation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Elevation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(ProtectedStrings.e9XcxCWl0(3084), ref _Elevation, value); }
        }

        /// <summary>
        /// Hdop
        /// </summary>
        public float GpsHdop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _GpsHdop; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(ProtectedStrings.e9XcxCWl0(3106), ref _GpsHdop, value); }
        }

        /// <summary>
        /// 定位类型
        /// </summary>
        public GpsFixType GpsFixType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _GpsFixType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(ProtectedStrings.e9XcxCWl0(3124), ref _GpsFixType, value); }
        }

        /// <summary>
        /// 接收卫星数
        /// </summary>
        public byte SatCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _SatCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(ProtectedStrings.e9XcxCWl0(3148), ref _SatCount, value); }
        }

        /// <summary>
        /// 水平精度m
        /// </summary>
        public float HorizontalAccuracy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _HorizontalAccuracy; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(ProtectedStrings.e9XcxCWl0(3168), ref _HorizontalAccuracy, value); }
        }


        /// <summary>
        /// 垂直精度m
        /// </summary>
        public float VerticalAccuracy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _VerticalAccuracy; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(ProtectedStrings.e9XcxCWl0(3208), ref _VerticalAccuracy, value); }
        }

        /// <summary>
        /// 信噪比值1
        /// </summary>
        public byte CNOValue1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _CNOValue1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(ProtectedStrings.e9XcxCWl0(3244), ref _CNOValue1, value); }
        }

        /// <summary>
        /// 信噪比值2
        /// </summary>
        public byte CNOValue2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _CNOValue2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(ProtectedStrings.e9XcxCWl0(3266), ref _CNOValue2, value); }
        }

        /// <summary>
        /// 信噪比值3
        /// </summary>
        public byte CNOValue3
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _CNOValue3; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(ProtectedStrings.e9XcxCWl0(3288), ref _CNOValue3, value); }
        }

        #endregion

        #region Ctor and Initialize

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GPS()
        {
            ProtectionRuntime.K03H0CdxIbtH9();
        }

        #endregion
    }
}
