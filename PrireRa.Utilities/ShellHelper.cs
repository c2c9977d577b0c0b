/*
 * Starts an external program with the given arguments and all three standard streams redirected,
 * writing the command line to the console first.
 */
using System;
using System.Diagnostics;

namespace PrireRa.Utilities
{
    public static class ShellHelper
    {
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="command">命令内容</param>
        /// <param name="parameter">参数</param>
        /// <returns></returns>
        public static Process Execute(string command,string parameter)
        {
            Console.WriteLine("执行命令["+command+" "+parameter+"]");
            Process p = new Process
            {
                StartInfo =
                {
                    FileName = command,
                    Arguments = parameter,
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            // The process is returned still running; the caller owns it and has to read or close
            // the redirected streams, because a full unread pipe can block the child.
            p.Start();
            return p;
        }
    }
}
