/*
 * Extends SensorBase with a GPS fix description: satellite count, fix type, HDOP, elevation,
 * horizontal and vertical accuracy, and three signal-to-noise bytes. Every property returns its
 * private field on read and writes through Set, passing its own name and the field by reference,
 * so all nine share one assignment path. No property depends on another, so they can be written in
 * any order. A fresh instance holds zeros and the default value of the GpsFixType enum.
 */
using System.Runtime.CompilerServices;
using PrireRa.Copters;
using PrireRa.Helpers;

namespace PrireRa.Models
{
    public class GPS : SensorBase
    {
        #region private Members

        /// <summary>
        /// Byte fields cap their values at 0 to 255, while the accuracy, HDOP and elevation fields
        /// are floats.
        /// </summary>
        private byte _SatCount;
        /// <summary>
        /// The field's type is the GpsFixType enum from PrireRa.Copters; the property of the same
        /// name below still resolves to that type in its declaration.
        /// </summary>
        private GpsFixType _GpsFixType;
        private float _GpsHdop;
        private float _Elevation;
        private float _HorizontalAccuracy;
        private float _VerticalAccuracy;
        /// <summary>
        /// The three signal-to-noise values are kept as separate byte fields rather than an array,
        /// so each has its own property and its own Set call.
        /// </summary>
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
            set { this.Set(nameof(Elevation), ref _Elevation, value); }
        }

        /// <summary>
        /// Hdop
        /// </summary>
        public float GpsHdop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _GpsHdop; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(GpsHdop), ref _GpsHdop, value); }
        }

        /// <summary>
        /// 定位类型
        /// </summary>
        public GpsFixType GpsFixType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _GpsFixType; }
            // The enum field goes through Set exactly like the numeric fields, so fix type changes
            // follow the same path as every other reading.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(GpsFixType), ref _GpsFixType, value); }
        }

        /// <summary>
        /// 接收卫星数
        /// </summary>
        public byte SatCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _SatCount; }
            // Because the property is a byte, a wider count must be converted before assignment;
            // an explicit unchecked cast wraps, so 300 would arrive as 44.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(SatCount), ref _SatCount, value); }
        }

        /// <summary>
        /// 水平精度m
        /// </summary>
        public float HorizontalAccuracy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _HorizontalAccuracy; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(HorizontalAccuracy), ref _HorizontalAccuracy, value); }
        }


        /// <summary>
        /// 垂直精度m
        /// </summary>
        public float VerticalAccuracy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _VerticalAccuracy; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(VerticalAccuracy), ref _VerticalAccuracy, value); }
        }

        /// <summary>
        /// 信噪比值1
        /// </summary>
        public byte CNOValue1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _CNOValue1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(CNOValue1), ref _CNOValue1, value); }
        }

        /// <summary>
        /// 信噪比值2
        /// </summary>
        public byte CNOValue2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _CNOValue2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(CNOValue2), ref _CNOValue2, value); }
        }

        /// <summary>
        /// 信噪比值3
        /// </summary>
        public byte CNOValue3
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _CNOValue3; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.Set(nameof(CNOValue3), ref _CNOValue3, value); }
        }

        #endregion

        #region Ctor and Initialize

        /// <summary>
        /// No field is initialised here, so every reading keeps its type's default until a setter
        /// runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GPS()
        {
        }

        #endregion
    }
}
