namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// 飞机（飞机的状态、飞机的位置、飞机的姿态、电池）
    /// </summary>
    public class Copter
    {
        /// <summary>
        /// 最后发送给飞机的时间戳
        /// </summary>
        public long LastSendToCopterTimestamp { get; set; }

        /// <summary>
        /// 飞机控制
        /// </summary>
        public ControlInformation ControlInformation { get; set; }

        /// <summary>
        /// 连接信息
        /// </summary>
        public ConnectionInfo ConnectionInfo { get; set; }

        /// <summary>
        /// 飞机状态
        /// </summary>
        public Status Status { get; set; }

        /// <summary>
        /// 飞机姿态
        /// </summary>
        public Attitude Attitude { get; set; }

        /// <summary>
        /// 飞机位置
        /// </summary>
        public Position Position { get; set; }

        /// <summary>
        /// 飞机id
        /// </summary>
        public string CopterUuid { get; set; }

        /// <summary>
        /// 电池状态
        /// </summary>
        public Battery Battery { get; set; }
    }
}
