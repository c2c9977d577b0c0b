using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PrireRa.Copter.ClientSdk.DTO.Request
{
    /// <summary>
    /// 飞机状态请求数据（飞机id集合）
    /// </summary>
    [DataContract(Name = "data")]
    public class GetStatusRequestData
    {
        /// <summary>
        /// 飞机id（UUID）数组
        /// </summary>
        [DataMember(Name = "copterUuids")]
        public IEnumerable<string> CopterUuids { set; get; }
    }
}
