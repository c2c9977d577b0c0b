namespace PrireRa.IndustryToolDesktop.Models
{
    //固定翼配置参数
    public class FixedWingCommonParams : MonitoredParamsBase<ParamModel>
    {
        private ParamModel _FS_GCS_ENABL = new ParamModel();
        public ParamModel FS_GCS_ENABL
        {
            get => _FS_GCS_ENABL;
            set => Set(ref _FS_GCS_ENABL, value);
        }

        private ParamModel _FS_LONG_ACTN = new ParamModel();
        public ParamModel FS_LONG_ACTN
        {
            get => _FS_LONG_ACTN;
            set => Set(ref _FS_LONG_ACTN, value);
        }

        private ParamModel _TRIM_ARSPD_CM = new ParamModel();
        public ParamModel TRIM_ARSPD_CM
        {
            get => _TRIM_ARSPD_CM;
            set => Set(ref _TRIM_ARSPD_CM, value);
        }

        private ParamModel _TECS_CLMB_MAX = new ParamModel();
        public ParamModel TECS_CLMB_MAX
        {
            get => _TECS_CLMB_MAX;
            set => Set(ref _TECS_CLMB_MAX, value);
        }

        private ParamModel _TECS_SINK_MAX = new ParamModel();
        public ParamModel TECS_SINK_MAX
        {
            get => _TECS_SINK_MAX;
            set => Set(ref _TECS_SINK_MAX, value);
        }

        private ParamModel _WP_RADIUS = new ParamModel();
        public ParamModel WP_RADIUS
        {
            get => _WP_RADIUS;
            set => Set(ref _WP_RADIUS, value);
        }
    }
}
