/*
 * Groups seven flight-controller configuration parameters under named properties on top of a
 * common drone-parameter base. Each backing field starts as a new ParamModel, so a property
 * returns null only if a caller assigns null to it. Every setter goes through the inherited Set
 * helper.
 */
using PrireRa.IndustryToolDesktop.Models;


namespace PrireRa.IndustryToolDesktop.Models
{
    //老款飞控配置参数
    public class OldFCDroneCommonParams : DroneCommonParamsBase
    {
        /// <summary>
        /// Fields are created here, so bindings can read each ParamModel's members right after
        /// construction, before any of them is replaced.
        /// </summary>
        private ParamModel _FS_POWER_RTL = new ParamModel();
        public ParamModel FS_POWER_RTL
        {
            get => _FS_POWER_RTL;
            set => Set(ref _FS_POWER_RTL, value);
        }

        private ParamModel _Indicator_LED = new ParamModel();
        public ParamModel Indicator_LED
        {
            get => _Indicator_LED;
            set => Set(ref _Indicator_LED, value);
        }

        private ParamModel _FS_GCS_ENABLE = new ParamModel();
        public ParamModel FS_GCS_ENABLE
        {
            get => _FS_GCS_ENABLE;
            set => Set(ref _FS_GCS_ENABLE, value);
        }

        private ParamModel _AUTO_VEDIO = new ParamModel();
        public ParamModel AUTO_VEDIO
        {
            get => _AUTO_VEDIO;
            set => Set(ref _AUTO_VEDIO, value);
        }

        private ParamModel _NOTI_HEADLED = new ParamModel();
        public ParamModel NOTI_HEADLED
        {
            get => _NOTI_HEADLED;
            set => Set(ref _NOTI_HEADLED, value);
        }

        private ParamModel _NOTI_ARMLED = new ParamModel();
        public ParamModel NOTI_ARMLED
        {
            get => _NOTI_ARMLED;
            set => Set(ref _NOTI_ARMLED, value);
        }

        private ParamModel _NOTI_GPSLED = new ParamModel();
        public ParamModel NOTI_GPSLED
        {
            get => _NOTI_GPSLED;
            set => Set(ref _NOTI_GPSLED, value);
        }

    }
}
