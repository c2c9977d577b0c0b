using System.Threading.Tasks;
using PrireRa.Copters;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 球机云台校准（LoadControlViewModelBase 的校准视图调用）。
    /// </summary>
    public static class BallPTZCalibration
    {
        /// <summary>
        /// 校准命令不在本仓库的飞控协议中（EHCopter 没有此厂家协议）: 报告校准失败，视图随后询问是否重试。
        /// </summary>
        public static Task<bool> CalibrateBallPTZ(this EHCopter copter, bool isTransferred) => Task.FromResult(false);
    }
}
