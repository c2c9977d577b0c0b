using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// 用户权限
    /// </summary>
    [DataContract(Name = "data")]
    public class UserClaim
    {
        /// <summary>
        /// 类型
        /// </summary>
        [DataMember(Name = "type")]
        public string Type { get; set; }

        /// <summary>
        /// 权限名称
        /// </summary>
        [DataMember(Name = "value")]
        public string Value { get; set; }

        /// <summary>
        /// 资源
        /// </summary>
        [DataMember(Name = "properties")]
        public IDictionary<string, string> Properties { get; set; }
    }
}
