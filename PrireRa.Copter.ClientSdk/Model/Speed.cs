namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// 飞机速度
    /// </summary>
    public class Speed
    {
        /// <summary>
        /// 空速
        /// </summary>
        public float AirSpeed { get; set; }

        /// <summary>
        /// 地速
        /// </summary>
        public float GroundSpeed { get; set; }

        /// <summary>
        /// 升降速度
        /// </summary>
        public float ClimbSpeed { get; set; }
    }
}
