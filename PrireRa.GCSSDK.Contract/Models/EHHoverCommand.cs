namespace PrireRa.Models
{
    /// <summary>
    /// 指令类型
    /// </summary>
    public enum EHHoverCommand
    {
        /// <summary>
        /// 水平移动
        /// </summary>
        LateralMovement = 0x00,

        /// <summary>
        /// 改变方位
        /// </summary>
        ChangeHead = 0x01,

        /// <summary>
        /// 改变高度
        /// </summary>
        ChangeHeight = 0x02
    }
}
