namespace PrireRa.FileTransfer
{
    /// <summary>
    /// 地面站操作命令，见: 文档<<AirSDK_APP2DRONE_20160721.docx>>
    /// </summary>
    public enum TellCopterOperation
    {
        /// <summary>
        /// 重命名指定文件
        /// </summary>
        Rename = 2,

        /// <summary>
        /// 查询指定的文件信息
        /// </summary>
        FileInfo = 5,

        /// <summary>
        /// 查询ota升级包的信息
        /// </summary>
        OTAFileFile = 6,

        /// <summary>
        /// 使用指定的升级包升级
        /// </summary>
        UseFile = 7,

        /// <summary>
        /// 删除指定的文件
        /// </summary>
        DeleteFile = 8,

        /// <summary>
        /// 查询机器ota信息
        /// </summary>
        OTASNInfo = 9,
    }
}
