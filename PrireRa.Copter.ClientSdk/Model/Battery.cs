namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// 电池
    /// </summary>
    public class Battery
    {
        /// <summary>
        /// 电池温度（摄氏度）
        /// </summary>
        public short BatteryTemperature { get; set; }

        /// <summary>
        /// 电池电压（单位：伏特）
        /// </summary>
        public float BatteryVoltage { get; set; }

        /// <summary>
        /// 剩余电池电量百分比
        /// </summary>
        public short BatteryRemaining { get; set; }

        /// <summary>
        /// 剩余电池电量
        /// </summary>
        public ushort ElectricQuantity { get; set; }

        /// <summary>
        /// 实时电流值（负值代表充电状态）
        /// </summary>
        public short BatteryCurrent { get; set; }

        /// <summary>
        /// 可飞行时间（单位：秒）
        /// </summary>
        public float CanFlyTime { get; set; }

        /// <summary>
        /// 返航时间（单位：秒）
        /// </summary>
        public float ReturnTime { get; set; }

        /// <summary>
        /// 着陆时间（单位：秒）
        /// </summary>
        public float LandTime { get; set; }
    }
}
