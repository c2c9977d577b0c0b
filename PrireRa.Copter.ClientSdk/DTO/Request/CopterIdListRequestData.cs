using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PrireRa.Copter.ClientSdk.DTO.Request
{
    /// <summary>
    /// 飞机id列表请求数据（包含飞机id列表）
    /// </summary>
    [DataContract(Name = "data")]
    public class CopterIdListRequestData
    {
        /// <summary>
        /// 飞机id（UUID）数组
        /// </summary>
        [DataMember(Name = "copterUuids")]
        public IEnumerable<string> CopterUuids { set; get; }
    }

}
