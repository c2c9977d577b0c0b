using PrireRa.Copters;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    /// <summary>
    /// 飞行日志文件名: "下载时间_日志编号_日志时间(UTC秒).fslog", 存于 FSLOG 目录;
    /// 由文件名和文件长度认出飞机上的哪个日志已经下载过
    /// </summary>
    public static class LogFileNameHelper
    {
        private const string Extension = ".fslog";

        public static string GetSearchFilter()
        {
            return "*" + Extension;
        }

        public static string ConstructLogFilename(DateTime downloadTime, ushort id, uint timeUtc)
        {
            return $"{downloadTime:yyyyMMddHHmmss}_{id}_{timeUtc}{Extension}";
        }

        /// <summary>
        /// 由已下载的日志文件还原日志项(编号, 时间, 大小)
        /// </summary>
        public static LogFileListItem ConstructLogItemByFileName(string filename)
        {
            var item = new LogFileListItem();
            var parts = Path.GetFileNameWithoutExtension(filename).Split('_');
            if (parts.Length == 3 && ushort.TryParse(parts[1], out var id) && uint.TryParse(parts[2], out var timeUtc))
            {
                item.Id = id;
                item.timeUtc = timeUtc;
                item.TimeUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timeUtc);
            }
            else
            {
                item.TimeUtc = File.GetLastWriteTimeUtc(filename);
            }
            item.Size = (uint)new FileInfo(filename).Length;
            return item;
        }

        /// <summary>
        /// 飞机上的日志(编号, 时间, 大小)是否已完整下载到 directory, 是则给出文件名
        /// </summary>
        public static bool CheckIfDownloaded(ushort id, uint timeUtc, uint size, string directory, out string filename)
        {
            filename = null;
            if (!Directory.Exists(directory))
            {
                return false;
            }
            filename = Directory.GetFiles(directory, "*_" + id.ToString(CultureInfo.InvariantCulture) + "_" + timeUtc.ToString(CultureInfo.InvariantCulture) + Extension)
                .FirstOrDefault(f => new FileInfo(f).Length == size);
            return filename != null;
        }
    }
}
