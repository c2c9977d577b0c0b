/*
 * Holds a worker's start-up state: the argument map parsed from the command line and the window
 * that receives messages, assigned once that window is created.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PrireRa.ImageControl
{
    /// <summary>
    ///     本项目需要的启动上下文信息
    /// </summary>
    public class BootContext
    {
        /// <summary>
        /// Created once and returned by reference, so the parser fills the same map that callers
        /// later read.
        /// </summary>
        private readonly Dictionary<string, string> _argValues;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BootContext()
        {
            this._argValues = new Dictionary<string, string>();
        }

        /// <summary>
        ///     命令行解析出来的参数键值对
        /// </summary>
        public Dictionary<string, string> ArgValues
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._argValues;
            }
        }

        /// <summary>
        ///     用于接收子进程窗口消息的窗口
        /// </summary>
        public ReceiveWinMsgForm WinForm
        { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
    }
}
