namespace PrireRa.Copters
{
    public enum NewCameraCommand
    {
        /// <summary>
        /// 无意义
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// 开启录像
        /// </summary>
        StartRecord = 0,

        /// <summary>
        /// 关闭录像
        /// </summary>
        StopRecord = 1,

        /// <summary>
        /// 拍照
        /// </summary>
        Capture = 2,

        /// <summary>
        /// 开启心跳包
        /// </summary>
        EnableHeartbeat = 3,

        /// <summary>
        /// 关闭心跳包
        /// </summary>
        DisableHeartbeat = 4,

        /// <summary>
        /// 查询视频分辨率
        /// </summary>
        InquireVideoResolution = 5,

        /// <summary>
        /// 查询图片分辨率
        /// </summary>
        InquirePhotoResolution = 6,

        /// <summary>
        /// 设置视频分辨率
        /// </summary>
        SetVideoResolution = 7,

        /// <summary>
        /// 设置图片分辨率
        /// </summary>
        SetPhotoResolution = 8,

        /// <summary>
        /// 读取SD卡大小/容量
        /// </summary>
        InquireSdCardSizeInfo = 9,

        // names the desktop (015) uses
        START_VIDOE_REC = StartRecord,
        STOP_VIDOE_REC = StopRecord,
        TAKEPICTURE = Capture,
        GET_RAW_RW_STATE = InquireSdCardSizeInfo,
    }
}
