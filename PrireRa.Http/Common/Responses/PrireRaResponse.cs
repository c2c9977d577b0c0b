/*
 * Defines the generic response envelope for HTTP exchanges. It carries an error code, a message
 * and a payload under camelCase data-contract names, and derives success from the code instead of
 * storing it.
 */
using System.Runtime.Serialization;

namespace PrireRa.Http.Common.Responses
{
    /// <summary>
    /// 通过HTTP协议交互的响应实体类型定义
    /// </summary>
    [DataContract]
    public class PrireRaResponse<T> where T : class
    {
        /// <summary>
        /// 响应状态
        /// </summary>
        [DataMember(Name = "errorCode")]
        public int ErrorCode { get; set; }

        /// <summary>
        /// 响应失败的具体原因
        /// </summary>
        [DataMember(Name = "errorMessage")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 表示该请求是否被服务器处理成功
        /// </summary>
        [DataMember(Name = "isSucceeded")]
        public bool IsSucceeded => ErrorCode == 0;

        /// <summary>
        /// 响应数据
        /// </summary>
        [DataMember(Name = "data")]
        public T Data { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PrireRaResponse()
        {
            // Because T must be a reference type, default leaves Data null.
            Data = default;
            // Zero counts as success, so a new response reports IsSucceeded as true until a
            // nonzero code is set.
            ErrorCode = 0;
        }
    }
}
