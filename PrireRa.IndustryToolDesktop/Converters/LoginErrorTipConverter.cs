/*
 * Maps a login error result to a tip text. Each listed error case looks up its message in
 * App.LangMgr by a fixed key string. Unlisted members fall back to the enum member's name, and a
 * value of another type gives an empty string.
 */
using PrireRa.IndustryToolDesktop.Managers;
using PrireRa.IndustryToolDesktop.Views;
using System;
using System.Globalization;

namespace PrireRa.IndustryToolDesktop.Converters
{
    class LoginErrorTipConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is LoginErrorResultType loginResult)
            {
                switch(loginResult)
                {
                    // Each key string goes to GetResource as written, so editing its text changes
                    // which resource is looked up.
                    case LoginErrorResultType.InvalidGrand:
                        return App.LangMgr.GetResource("账户或密码错误，检查后重试。");

                    case LoginErrorResultType.NotFound404:
                        return App.LangMgr.GetResource("网络连接错误，请重试。");
                    case LoginErrorResultType.InvalidScope:
                        return App.LangMgr.GetResource("该账户无产品管理员权限。");
                    case LoginErrorResultType.FailedToConnectServer:
                        return App.LangMgr.GetResource("网络连接错误，请检查网络配置。");
                    case LoginErrorResultType.NotSupportedToLogin:
                        return App.LangMgr.GetResource("未知错误，暂不支持工具软件登录。");
                    default:
                        // An unlisted member, such as one added to the enum later, is shown by its
                        // raw name without translation.
                        return loginResult.ToString();
                }
            }
            return string.Empty;
        }
    }
}
