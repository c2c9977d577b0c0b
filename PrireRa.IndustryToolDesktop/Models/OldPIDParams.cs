namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// 老款飞控pid参数
    /// </summary>
    public class OldPIDParams : PIDParamsBase
    {
        public PIDParamModel RATE_RLL_P { get; set; }
        public PIDParamModel RATE_RLL_I { get; set; }
        public PIDParamModel RATE_RLL_D { get; set; }
        public PIDParamModel RATE_RLL_IMAX { get; set; }
        public PIDParamModel RATE_PIT_P { get; set; }
        public PIDParamModel RATE_PIT_I { get; set; }
        public PIDParamModel RATE_PIT_D { get; set; }
        public PIDParamModel RATE_PIT_IMAX { get; set; }
        public PIDParamModel RATE_YAW_P { get; set; }
        public PIDParamModel RATE_YAW_I { get; set; }
        public PIDParamModel RATE_YAW_D { get; set; }
        public PIDParamModel RATE_YAW_IMAX { get; set; }
        public PIDParamModel STB_RLL_P { get; set; }
        public PIDParamModel STB_PIT_P { get; set; }
        public PIDParamModel STB_YAW_P { get; set; }
        public PIDParamModel POS_XY_P { get; set; }
        public PIDParamModel VEL_XY_P { get; set; }
        public PIDParamModel VEL_XY_I { get; set; }
        public PIDParamModel POS_Z_P { get; set; }
        public PIDParamModel VEL_Z_P { get; set; }
        public PIDParamModel ACCEL_Z_P { get; set; }
        public PIDParamModel ACCEL_Z_I { get; set; }
    }
}
