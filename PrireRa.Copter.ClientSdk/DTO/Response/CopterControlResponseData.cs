using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PrireRa.Copter.ClientSdk.DTO.Response
{
    /// <summary>
    /// 飞机无人机控制响应数据（包含操作飞机对象集合）
    /// </summary>
    /// <typeparam name="T">操作结果类型</typeparam>
    public class CopterControlResponseData<T>
    {
        /// <summary>
        /// 操作飞机对象集合
        /// </summary>
        [DataMember(Name = "result")]
        public IEnumerable<CopterControlData<T>> Result { set; get; }
    }

    /// <summary>
    /// 飞机无人机控制数据（包含飞机id和操作结果）
    /// </summary>
    /// <typeparam name="T">操作结果类型</typeparam>
    [DataContract(Name = "data")]
    public class CopterControlData<T>
    {
        /// <summary>
        /// 飞机id
        /// </summary>
        [DataMember(Name = "copterUuid")]
        public string CopterUuid { set; get; }

        /// <summary>
        /// 操作结果类型
        /// </summary>
        [DataMember(Name = "operationResult")]
        public T OperationResult { set; get; }
    }




    /// <summary>
    /// 发送文件响应数据（包含操作飞机对象集合）
    /// </summary>
    [DataContract(Name = "data")]
    public class SendFileResponseData
    {
        /// <summary>
        /// 发送文件响应结果（操作飞机对象集合）
        /// </summary>
        [DataMember(Name = "sendFileResult")]
        public IEnumerable<SendFileResultObject> SendFileResult { set; get; }
    }

    /// <summary>
    /// 发送文件响应单个结果（包含飞机id和发送结果）
    /// </summary>
    [DataContract(Name = "data")]
    public class SendFileResultObject
    {
        /// <summary>
        /// 飞机id
        /// </summary>
        [DataMember(Name = "copterUuid")]
        public string CopterUuid { set; get; }

        /// <summary>
        /// 发送结果
        /// </summary>
        [DataMember(Name = "result")]
        public int Result { set; get; }
    }
}
