namespace PrireRa.IndustryToolDesktop.Models
{
    //多旋翼新老飞控共有的配置参数
    public abstract class DroneCommonParamsBase : MonitoredParamsBase<ParamModel>
    {
        private ParamModel _WPNAV_SPEED = new ParamModel();
        public ParamModel WPNAV_SPEED
        {
            get => _WPNAV_SPEED;
            set => Set(ref _WPNAV_SPEED, value);
        }

        private ParamModel _WPNAV_SPEED_UP = new ParamModel();
        public ParamModel WPNAV_SPEED_UP
        {
            get => _WPNAV_SPEED_UP;
            set => Set(ref _WPNAV_SPEED_UP, value);
        }

        private ParamModel _WPNAV_SPEED_DN = new ParamModel();
        public ParamModel WPNAV_SPEED_DN
        {
            get => _WPNAV_SPEED_DN;
            set => Set(ref _WPNAV_SPEED_DN, value);
        }

        private ParamModel _RTL_ALT = new ParamModel();
        public ParamModel RTL_ALT
        {
            get => _RTL_ALT;
            set => Set(ref _RTL_ALT, value);
        }

        private ParamModel _RTL_ALT_FINAL = new ParamModel();
        public ParamModel RTL_ALT_FINAL
        {
            get => _RTL_ALT_FINAL;
            set => Set(ref _RTL_ALT_FINAL, value);
        }
    }
}
