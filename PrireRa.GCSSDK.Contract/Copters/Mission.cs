namespace PrireRa.Copters
{
    /// <summary>
    /// 航点任务
    /// </summary>
    public class Mission : EHObservableObject, IMission
    {
        public const string Latitude_PropertyName = nameof(Latitude);
        public const string Longitude_PropertyName = nameof(Longitude);
        public const string Altitude_PropertyName = nameof(Altitude);

        private float _Altitude;
        public float Altitude
        {
            get => _Altitude;
            set => Set(ref _Altitude, value);
        }

        private FlightCommand _Command;
        public FlightCommand Command
        {
            get => _Command;
            set => Set(ref _Command, value);
        }

        private double _Latitude;
        public double Latitude
        {
            get => _Latitude;
            set => Set(ref _Latitude, value);
        }

        private double _Longitude;
        public double Longitude
        {
            get => _Longitude;
            set => Set(ref _Longitude, value);
        }

        private float _Param1;
        public float Param1
        {
            get => _Param1;
            set => Set(ref _Param1, value);
        }

        private float _Param2;
        public virtual float Param2
        {
            get => _Param2;
            set => Set(ref _Param2, value);
        }

        private float _Param3;
        public float Param3
        {
            get => _Param3;
            set => Set(ref _Param3, value);
        }

        private float _Param4;
        public float Param4
        {
            get => _Param4;
            set => Set(ref _Param4, value);
        }

        private ushort _Sequence;
        public ushort Sequence
        {
            get => _Sequence;
            set => Set(ref _Sequence, value);
        }

        /// <summary>
        /// 第0个任务（飞控中的家的位置），写入航线时放在最前
        /// </summary>
        public static Mission CreateInitializeMission()
        {
            return new Mission { Command = FlightCommand.Waypoint, Sequence = 0 };
        }

        /// <summary>
        /// 起飞任务（默认起飞高度10米）
        /// </summary>
        public static Mission CreateTakeOffMission()
        {
            return new Mission { Command = FlightCommand.TakeOff, Sequence = 1, Altitude = 10f };
        }
    }
}
