using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 可单独控制俯仰与航向的负载(云台): ImageViewModel 的回中命令用它代替通道6/7
    /// </summary>
    public interface IControlPitchYawIndependentlyViewModel
    {
        Task SetPitchYawAsync(float pitch, float yaw);
    }
}
