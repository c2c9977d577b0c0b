namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// SONY-VISCA 相机命令(SonyViscaBufferHelper.ContructPtrlPacket 按它组包)
    /// </summary>
    public enum SonyViscaCommand
    {
        StopZooming,
        KeepZoomingIn,
        KeepZoomingOut,
        ZoomTo,
        GetZoomPosition,
        StopFocusing,
        KeepFocusingFar,
        KeepFocusingNear,
        FocusTo,
        Focus,
        AutoFocus,
        ManualFocus,
        GetMinFocusDistance,
        SetMinFocusDistance,
        TakePhoto,
        StartRecording,
        StopRecording,
        GetStatus,
        SetTime,
        AutoMode,
        BLMode,
        ColorMode,
        FogAnti,
        ShowOSDInRecording,
        ShowOSDInSnap,
        DeleteSDFiles,
        UpdateFromSD,
    }
}
