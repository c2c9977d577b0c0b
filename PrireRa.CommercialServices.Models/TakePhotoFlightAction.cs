/*
 * Photo command with an Angle setting, a ushort from 0 to 65535 that allows no negative angle; the
 * constructor sets Type to TakePhoto.
 */
namespace PrireRa.CommercialServices.Models
{
    /// <summary>
    /// 拍照动作
    /// </summary>
    public class TakePhotoFlightAction : FlightActionBase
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
        public TakePhotoFlightAction()
        {
            Type = FlightActionType.TakePhoto;
        }
    }
}
