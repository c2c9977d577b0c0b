namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 无人机信息
    /// </summary>
    public class Copter
    {
        /// <summary>
        /// 无人机Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 无人机序列号
        /// </summary>
        public string UnionId { get; set; }

        /// <summary>
        /// 无人机名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 视频流地址
        /// </summary>
        public string StreamUrl { get; set; }

        /// <summary>
        /// 连接类型
        /// </summary>
        public ConnectType ConnectType { get; set; }

        /// <summary>
        /// 连接参数
        /// </summary>
        public string ConnectParam { get; set; }

        /// <summary>
        /// 绑定的飞行计划Id
        /// </summary>
        public int BindedFlightPlanId { get; set; }
    }
}
