using System.Windows;

namespace PrireRa.IndustryToolDesktop
{
    /// <summary>
    /// 程序入口: 语言资源 → 视图模型定位器 → 注册校验 → 主窗口
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 多语言资源(StringResource/&lt;culture&gt;.xaml)
        /// </summary>
        public static MultiLanguageManager LangMgr { get; private set; }

        public static Window WinMain { get; private set; }

        /// <summary>
        /// 当前登录的云端用户; 未登录时 UserId 为 0
        /// </summary>
        public static AppUser User { get; set; } = new AppUser();

        /// <summary>
        /// 本地模式(不连云端)
        /// </summary>
        public static bool LocalMode { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            LangMgr = new MultiLanguageManager(Resources);
            LangMgr.SetCultureByName();
            StartChain();
        }

        /// <summary>
        /// 视图模型定位器 → 注册校验(启动窗口) → 主窗口; 见 App.Start.cs
        /// </summary>
        partial void StartChain();
    }

    public class AppUser
    {
        public long UserId { get; set; }
    }
}
