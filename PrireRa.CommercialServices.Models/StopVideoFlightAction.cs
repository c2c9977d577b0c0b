/*
 * Stop-recording command with no fields of its own; the constructor sets Type to StopVideo.
 */
namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 停止摄像头拍摄指令
    /// </summary>
    public class StopVideoFlightAction : FlightActionBase
    {
        public StopVideoFlightAction()
        {
            Type = FlightActionType.StopVideo;
        }
    }
}
