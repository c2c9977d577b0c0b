namespace PrireRa.IndustryToolDesktop.Actions
{
    /// <summary>
    /// 相机照片尺寸(StopVideoAction 随相机指令发出)
    /// </summary>
    public enum CameraPictureSizeType : byte
    {
        PIC4K
    }

    /// <summary>
    /// 相机视频帧率(StopVideoAction 随相机指令发出)
    /// </summary>
    public enum CameraPictureFrameType : byte
    {
        fps25
    }
}
