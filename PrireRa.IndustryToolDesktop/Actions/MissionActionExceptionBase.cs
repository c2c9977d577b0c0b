/*
 * Base exception for mission action errors, with a message constructor and a parameterless one,
 * both passed straight to Exception.
 */
using System;

namespace PrireRa.IndustryToolDesktop.Actions
{
    /// <summary>
    /// 任务动作异常的基类
    /// </summary>
    public class MissionActionExceptionBase : Exception
    {
        /// <param name="msg"></param>
        public MissionActionExceptionBase(string msg) : base(msg)
        {

        }

        public MissionActionExceptionBase()
            : base()
        {

        }
    }
}
