namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// 连接信息
    /// </summary>
    public class ConnectionInfo
    {
        /// <summary>
        /// 控制端ip地址
        /// </summary>
        public string ClientIpAddress { get; set; }

        /// <summary>
        /// 控制端端口号
        /// </summary>
        public int ClientPort { get; set; }

        /// <summary>
        /// 飞机ip地址
        /// </summary>
        public string ServerIpAddress { get; set; }

        /// <summary>
        /// 飞机端口号
        /// </summary>
        public int ServerPort { get; set; }

        /// <summary>
        /// 是否连接
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// 飞机刷新时间戳
        /// </summary>
        public long LastRefreshTimeStamp { get; set; }

        /// <summary>
        /// 飞机日志刷新时间戳
        /// </summary>
        public long LastLogTimeStamp { get; set; }

        /// <summary>
        /// 飞机位置刷新时间戳
        /// </summary>
        public long LastPositionTimeStamp { get; set; }
    }
}
