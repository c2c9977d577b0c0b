using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 回放飞机已建好: 飞控界面把它加入飞机列表并选中
    /// </summary>
    public class StartToPlaybackCopterMvvmMsg
    {
        public CopterModel CopterModel { get; set; }
    }

    /// <summary>
    /// 回放结束: 飞控界面释放回放飞机并移出列表
    /// </summary>
    public class StopToPlayBackCopterMvvmMsg
    {
        public CopterModel CopterModel { get; set; }
    }
}
