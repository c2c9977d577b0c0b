namespace PrireRa.IndustryToolDesktop.Converters
{
    /// <summary>
    /// 定位数据来源(DGPSFixedTypeToColorConverter 按此选用第二路定位的状态与精度)
    /// </summary>
    public enum GPSSourceType
    {
        MESP
    }
}
