using System.Runtime.Serialization;

namespace PrireRa.Copter.ClientSdk.DTO.Request
{
    /// <summary>
    /// 飞机请求数据（飞机id）
    /// </summary>
    [DataContract(Name = "data")]
    public class CopterRequestData
    {
        /// <summary>
        /// 飞机id
        /// </summary>
        [DataMember(Name = "copterUuid")]
        public string CopterUuid { set; get; }

        /// <summary>
        /// 重试次数
        /// </summary>
        [DataMember(Name = "retryCount")]
        public int RetryCount { set; get; }

        /// <summary>
        /// 间隔
        /// </summary>
        [DataMember(Name = "interval")]
        public int Interval { set; get; }
    }
}
