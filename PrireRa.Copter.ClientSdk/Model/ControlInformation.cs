namespace PrireRa.Copter.ClientSdk.Model
{
    /// <summary>
    /// 控制信息
    /// </summary>
    public class ControlInformation
    {
        /// <summary>
        /// 操作级别
        /// </summary>
        public OperationLevel OperationLevel { get; set; }

        /// <summary>
        /// 控制端用户id
        /// </summary>
        public string UserId { set; get; }

        /// <summary>
        /// 控制端用户名
        /// </summary>
        public string UserName { set; get; }
    }
}
