namespace PrireRa.IndustryToolDesktop.Models
{
    //新款飞控配置参数
    public class NewFCDroneCommonParams : DroneCommonParamsBase
    {
        private ParamModel _EV_3_METHOD_O = new ParamModel();
        public ParamModel EV_3_METHOD_O
        {
            get => _EV_3_METHOD_O;
            set => Set(ref _EV_3_METHOD_O, value);
        }

        private ParamModel _WPNAV_RTL_DN_MAX = new ParamModel();
        public ParamModel WPNAV_RTL_DN_MAX
        {
            get => _WPNAV_RTL_DN_MAX;
            set => Set(ref _WPNAV_RTL_DN_MAX, value);
        }

        private ParamModel _LAND_SPEED_HIGH = new ParamModel();
        public ParamModel LAND_SPEED_HIGH
        {
            get => _LAND_SPEED_HIGH;
            set => Set(ref _LAND_SPEED_HIGH, value);
        }

        private ParamModel _WPNAV_LOIT_SPEED = new ParamModel();
        public ParamModel WPNAV_LOIT_SPEED
        {
            get => _WPNAV_LOIT_SPEED;
            set => Set(ref _WPNAV_LOIT_SPEED, value);
        }

        private ParamModel _GPS_FIX_LEVEL = new ParamModel();
        public ParamModel GPS_FIX_LEVEL
        {
            get => _GPS_FIX_LEVEL;
            set => Set(ref _GPS_FIX_LEVEL, value);
        }
    }
}
