/*
 * Works on processes that share this process's name but have a different Id. CheckRun kills any of
 * them that are not responding and reports whether a responsive one remains. WaitForExitIfNeeded
 * blocks while they exit. KillProcessPlayerIfNeeded stops the listed player processes only when no
 * other instance exists. Restart launches a new copy with the given arguments and closes the main
 * window.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    class ProcessBootHelper
    {
        /// <summary>
        /// 结束本软件启动的所有播放器
        /// </summary>
        public static void KillProcessPlayerIfNeeded()
        {
            Process thisProc = Process.GetCurrentProcess();
            // The players are killed only when this is the sole instance, so players belonging to
            // a still-running instance are left alone.
            if (!Process.GetProcessesByName(thisProc.ProcessName).Where(x => x.Id != thisProc.Id).Any())
            {
                foreach (string item in new[] { "PotPlayerMini64", "PotPlayerMini", "vlc", "M64Player", "ffplay.exe" })
                {
                    foreach (var item2 in Process.GetProcessesByName(item))
                        item2.Kill();
                }
            }
        }

        /// <summary>
        /// 等待同名的进程退出
        /// </summary>
        public static void WaitForExitIfNeeded()
        {
            Process thisProc = Process.GetCurrentProcess();
            foreach (var item in Process.GetProcessesByName(thisProc.ProcessName).Where(x=>x.Id!=thisProc.Id))
            {
                int retry = 5;
                // retry starts at 5 and the test uses the value before decrementing, so up to six
                // one-second waits run, about 6 s per process, before it moves on.
                while (retry-- >= 0)
                    if (item.WaitForExit(1000))
                        break;//退出，跳出
            }
        }

        /// <summary>
        /// 实现单例
        /// </summary>
        /// <returns>true means running</returns>
        public static bool CheckRun()
        {
            Process thisProc = Process.GetCurrentProcess();
            var ps = Process.GetProcessesByName(thisProc.ProcessName).Where(x => x.Id != thisProc.Id);
            bool run = false;
            // A single responsive instance is enough to return true. Unresponsive ones are killed
            // and do not count.
            if (ps.Count() >= 1)
            {
                foreach (var item in ps)
                    if (!item.Responding)
                    {
                        LogHelper.MainLog.Debug($"Found Process ID:{item.Id} is not responding and will be killed");
                        item.Kill();
                    }
                    else
                        run = true;
            }
            else
                run = false;
            return run;
        }

        public static void Restart(string restartParam)
        {
            // The new process starts before the main window closes, so both run briefly at the
            // same time.
            Process.Start(Process.GetCurrentProcess().MainModule.FileName, restartParam);
            System.Windows.Application.Current.MainWindow.Close();
        }
    }
}
