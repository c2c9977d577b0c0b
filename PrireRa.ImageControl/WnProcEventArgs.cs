using System;
using System.Windows.Forms;

namespace PrireRa.ImageControl
{
    /// <summary>
    /// 自定义的消息转发事件参数
    /// </summary>
    public class WnProcEventArgs : EventArgs
    {
        /// <summary>
        /// 截获的消息
        /// </summary>
        public Message Message { get; protected set; }

        /// <summary>
        /// 消息是否需要不能被,就是说消息被截获处理后是否还需要传递到原来的目的地
        /// </summary>
        public Boolean IsHandled { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msg"></param>
        public WnProcEventArgs(Message msg)
        {
            // Message is a struct, so this stores a copy; handlers changing it, such as its
            // Result, never affect the caller's message.
            this.Message = msg;
        }
    }
}
