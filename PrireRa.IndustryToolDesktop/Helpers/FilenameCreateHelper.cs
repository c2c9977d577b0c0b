/*
 * Builds a timestamped file path, with no extension, under the application base directory or a
 * subdirectory of it, creating that directory first.
 */
using System;
using System.IO;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    class FilenameCreateHelper
    {
        /// <summary>
        /// 创建唯一文件名，该文件名只是到毫秒
        /// </summary>
        /// <param name="subDir">可以为空</param>
        /// <returns></returns>
        public static string CreateUnionFilenameWithoutExt(string subDir = null)
        {
            var dt = DateTime.Now;
            string baseDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, subDir??string.Empty);
            System.IO.Directory.CreateDirectory(baseDir);
            // The name is local time to milliseconds, then the millisecond again as three digits,
            // then a 1000–9998 number from a Random seeded with that millisecond.
            return Path.Combine(baseDir, $"{dt.ToString("yyyyMMddHHmmss.fff")}-{dt.Millisecond:d3}-{new Random(dt.Millisecond).Next(1000, 9999)}");
        }
    }
}
