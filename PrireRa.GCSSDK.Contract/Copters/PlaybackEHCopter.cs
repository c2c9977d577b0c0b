using PrireRa.Communication;

namespace PrireRa.Copters
{
    /// <summary>
    /// 回放飞机: 读回放连接(录下的链路数据, 如 PlaybackConnection), 经 EHCopter 的解码还原飞机的状态;
    /// 不发心跳, 不请求数据流
    /// </summary>
    public class PlaybackEHCopter : EHCopter
    {
        public PlaybackEHCopter(IConnection connection) : base(connection, false, false)
        {
        }
    }
}
