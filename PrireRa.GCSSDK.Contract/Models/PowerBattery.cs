namespace PrireRa.Models
{
    // 动力电池
    public class PowerBattery : EHObservableObject
    {
        private byte _BatteryPer;
        private float _Voltage;
        private float _Current;
        private short _BatteryTemperature;
        private int _BatteryVersion;

        public byte BatteryPer
        {
            get { return _BatteryPer; }
            set { Set(nameof(BatteryPer), ref _BatteryPer, value); }
        }

        public float Voltage
        {
            get { return _Voltage; }
            set { Set(nameof(Voltage), ref _Voltage, value); }
        }

        public float Current
        {
            get { return _Current; }
            set { Set(nameof(Current), ref _Current, value); }
        }

        public short BatteryTemperature
        {
            get { return _BatteryTemperature; }
            set { Set(nameof(BatteryTemperature), ref _BatteryTemperature, value); }
        }

        public int BatteryVersion
        {
            get { return _BatteryVersion; }
            set { Set(nameof(BatteryVersion), ref _BatteryVersion, value); }
        }
    }
}
