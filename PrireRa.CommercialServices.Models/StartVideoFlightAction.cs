/*
 * Command that starts recording with an Angle setting, a ushort from 0 to 65535; the constructor
 * sets Type to StartVideo.
 */
namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 启动录像指令
    /// </summary>
    public class StartVideoFlightAction : FlightActionBase
    {
        private ushort _Angle;
        /// <summary>
        /// 角度
        /// </summary>
        public ushort Angle
        {
            get { return _Angle; }
            set { _Angle = value; }
        }
        public StartVideoFlightAction()
        {
            Type = FlightActionType.StartVideo;
        }
    }
}
