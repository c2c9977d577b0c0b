namespace PrireRa.CommercialServices.Models
{
  /// <summary>
  /// Holds plain settings with no checks. Heights are in meters and speeds in meters per second.
  /// The status and video fields are free strings, so no set of allowed values is enforced here.
  /// </summary>
  public class DroneParm
  {
    /// <summary>
    /// 无人机Id
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// 无人机名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 无人机描述
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// 起降高度
    /// 
    /// unit:米
    /// </summary>
    public double TakeOffHeight { get; set; }

    /// <summary>
    /// 返航高度
    /// 
    /// unit:米
    /// </summary>
    public double ReturnHeight { get; set; }

    /// <summary>
    /// 水平巡航速度
    /// 
    /// unit:米/秒
    /// </summary>
    public double HorizontalCruiseSpeed { get; set; }

    /// <summary>
    /// 微控最大速度
    /// 
    /// unit:米 /秒
    /// </summary>
    public double MaxMicroControlFlySpeed { get; set; }

    /// <summary>
    /// 信号灯状态
    /// </summary>
    public string LedStatus { get; set; }
    /// <summary>
    /// 低电量返航状态
    /// </summary>
    public string LowBatteryReturn { get; set; }
    /// <summary>
    /// 连接断开返航状态
    /// </summary>
    public string DisConnectReturn { get; set; }

    /// <summary>
    /// 视频设置
    /// </summary>
    public string AutoVideo { get; set; }
  }
}
