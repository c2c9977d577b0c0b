using System.Runtime.CompilerServices;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    public static partial class ErrorStatusStaticResourceHelper
    {
        /// <summary>
        /// 获取飞控状态文本的错误提示: 语言资源里以该状态文本为键的文字("|"分隔的几种说法任选其一播报);
        /// 不是错误的状态文本没有对应资源, 返回空串
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetStatusErrorText(string statusText)
        {
            return App.LangMgr?.GetResource(statusText?.Trim());
        }
    }
}
