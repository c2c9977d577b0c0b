/*
 * Plain data record of one aircraft state sample: identity, model code, position, roll and yaw,
 * mode, speed, satellites, battery, distance, flight time and the time of the sample. It holds no
 * logic; every property simply reads and writes its backing field.
 */
using System;

namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 一条飞行记录记录
    /// </summary>
    public class Record
    {
        private int _Id;
        /// <summary>
        /// 记录Id
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private string _CopterUnionId;
        /// <summary>
        /// 飞行器唯一标识（比如序列号）
        /// </summary>
        public string CopterUnionId
        {
            get { return _CopterUnionId; }
            set { _CopterUnionId = value; }
        }

        /// <summary>
        /// A raw byte code from 0 to 255. Unlike Mode it is not an enum, so the meaning of each
        /// value is not defined here.
        /// </summary>
        private byte _FlyerType;
        /// <summary>
        /// 飞行器机型
        /// </summary>
        public byte FlyerType
        {
            get { return _FlyerType; }
            set { _FlyerType = value; }
        }

        private double _Latitude;
        /// <summary>
        /// 纬度
        /// </summary>
        public double Latitude
        {
            get { return _Latitude; }
            set { _Latitude = value; }
        }

        private double _Longitude;
        /// <summary>
        /// 经度
        /// </summary>
        public double Longitude
        {
            get { return _Longitude; }
            set { _Longitude = value; }
        }

        /// <summary>
        /// A float keeps about seven significant digits: 1234.567 m survives intact, while latitude
        /// and longitude use double.
        /// </summary>
        private float _Altitude;
        /// <summary>
        /// 海拔
        /// </summary>
        public float Altitude
        {
            get { return _Altitude; }
            set { _Altitude = value; }
        }

        private float _Roll;
        /// <summary>
        /// 横滚角
        /// </summary>
        public float Roll
        {
            get { return _Roll; }
            set { _Roll = value; }
        }

        private float _Yaw;
        /// <summary>
        /// 偏航角
        /// </summary>
        public float Yaw
        {
            get { return _Yaw; }
            set { _Yaw = value; }
        }

        private FlightMode _Mode;
        /// <summary>
        /// 飞行模式
        /// </summary>
        public FlightMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; }
        }

        /// <summary>
        /// Speed, SatCount and Battery are bytes, so each holds only whole numbers from 0 to 255. A
        /// percentage fits, but a fractional speed does not.
        /// </summary>
        private byte _Speed;
        /// <summary>
        /// 速度
        /// </summary>
        public byte Speed
        {
            get { return _Speed; }
            set { _Speed = value; }
        }

        private byte _SatCount;
        /// <summary>
        /// 卫星颗数
        /// </summary>
        public byte SatCount
        {
            get { return _SatCount; }
            set { _SatCount = value; }
        }

        private byte _Battery;
        /// <summary>
        /// 电池电量
        /// </summary>
        public byte Battery
        {
            get { return _Battery; }
            set { _Battery = value; }
        }

        /// <summary>
        /// A ushort caps the distance at 65535 m, about 65.5 km.
        /// </summary>
        private ushort _Distance;
        /// <summary>
        /// 距离（单位：m）
        /// </summary>
        public ushort Distance
        {
            get { return _Distance; }
            set { _Distance = value; }
        }

        /// <summary>
        /// A ushort caps the value at 65535; read as seconds, that is 18 h 12 min 15 s.
        /// </summary>
        private ushort _FlySecond;
        /// <summary>
        /// 飞行时间
        /// </summary>
        public ushort FlySecond
        {
            get { return _FlySecond; }
            set { _FlySecond = value; }
        }


        /// <summary>
        /// DateTimeOffset stores the UTC offset with the instant, so samples taken in different
        /// time zones compare correctly.
        /// </summary>
        private DateTimeOffset _RecordTime;
        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTimeOffset RecordTime
        {
            get { return _RecordTime; }
            set { _RecordTime = value; }
        }


    }
}
