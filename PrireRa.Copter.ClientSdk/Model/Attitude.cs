namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// 飞机姿态
    /// </summary>
    public class Attitude
    {
        /// <summary>
        /// 横滚
        /// </summary>
        public float Roll { get; set; }

        /// <summary>
        /// 俯仰
        /// </summary>
        public float Pitch { get; set; }

        /// <summary>
        /// 偏航
        /// </summary>
        public float Yaw { get; set; }

        /// <summary>
        /// 航向
        /// </summary>
        public short Heading { get; set; }
    }
}
