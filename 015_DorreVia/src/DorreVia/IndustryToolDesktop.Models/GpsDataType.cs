namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// 坐标系: WGS84(GPS), GCJ02(国测局, 国内地图), BD09(百度)
    /// </summary>
    public enum GpsDataType
    {
        WGS84,
        GCJ02,
        BD09,
    }
}
