using System.Threading;
using System.Threading.Tasks;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.Copters;

namespace PrireRa.IndustryToolDesktop.Actions
{
    /// <summary>
    /// 自动流程传给下位机的非命令部分
    /// 如设置俯仰角、设置Loiter
    /// </summary>
    public abstract class AutoEvent
    {
        /// <summary>
        /// 事件名
        /// </summary>
        /// <returns></returns>
        public abstract EventType TaskName();

        /// <summary>
        /// 执行事件任务
        /// </summary>
        /// <param name="cancelToken"></param>
        /// <returns></returns>
        public abstract Task<bool> GoToDo(CancellationTokenSource cancelToken);

    }
}
