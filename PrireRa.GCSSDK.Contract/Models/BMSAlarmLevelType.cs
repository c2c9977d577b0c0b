namespace PrireRa.Models
{
    public enum BMSAlarmLevelType : byte
    {
        /// <summary>
        /// 一级报警
        /// </summary>
        FirstAlarm = 0x00,

        /// <summary>
        /// 二级报警
        /// </summary>
        SecondaryAlarm = 0x01,

        /// <summary>
        /// 三级报警
        /// </summary>
        TertiaryAlarm = 0x02,

        /// <summary>
        /// 无报警
        /// </summary>
        NoAlarm = 0x03,

        // the name the desktop's (015) BMS warnings use
        正常 = NoAlarm,
    }
}
