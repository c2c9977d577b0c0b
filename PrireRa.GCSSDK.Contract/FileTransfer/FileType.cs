namespace PrireRa.FileTransfer
{
    /// <summary>
    /// 文件类型,见: 文档<<航路点任务飞行功能接口草拟V1.2版20150624.docx>>
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// 主机程序Flash固件（默认）
        /// </summary>
        Firmware = 0x1,

        /// <summary>
        /// Bootloader固件
        /// </summary>
        BootLoader = 0x2,

        /// <summary>
        /// OTA升级包
        /// </summary>
        OTAUpdateFile = 0x3,

        /// <summary>
        /// 系统参数文件
        /// </summary>
        Param = 0x4,

        /// <summary>
        /// 航路点航迹文件
        /// </summary>
        Waypoint = 0x5,

        /// <summary>
        /// BMS固件文件
        /// </summary>
        FalconBatteryFileware = 0x6,

        /// <summary>
        /// 主机程序固件(.bin)
        /// </summary>
        Killer = 0x7,

        /// <summary>
        /// BAT电池固件
        /// </summary>
        BatBattery = 0x8,
    }
}
