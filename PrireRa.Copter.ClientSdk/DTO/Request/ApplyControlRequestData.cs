using System.Runtime.Serialization;

namespace PrireRa.Copter.ClientSdk.DTO.Request
{
    /// <summary>
    /// 申请被控状态请求数据（包含操作级别）
    /// </summary>
    [DataContract(Name = "data")]
    public class ApplyControlRequestData : CopterIdListRequestData
    {
        /// <summary>
        /// 操作级别
        /// </summary>
        [DataMember(Name = "operationLevel")]
        public int OperationLevel { set; get; }
    }
}
