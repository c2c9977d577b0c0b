using System.Runtime.Serialization;

namespace PrireRa.Http.Common.Requests
{
    /// <summary>
    /// 封装了通过HTTP协议交互的所有请求体
    /// </summary>
    [DataContract]
    public class PrireRaRequest<T> where T : class
    {
        /// <summary>
        /// 调用者的名字
        /// </summary>
        [DataMember(Name = "clientName")]
        public string ClientName { get; set; }

        /// <summary>
        /// 请求数据
        /// </summary>
        [DataMember(Name = "data")]
        public T Data { get; set; }
    }
}
