using System;
using System.Diagnostics;
using System.IO;

namespace PrireRa.IndustryToolDesktop.Managers
{
    public enum GetThumbTypeEnum
    {
        SizeToWidth,
        SizeToHeight,
    }

    /// <summary>
    /// 视频缩略图: 用 ffmpeg (程序目录下的 ffmpeg.exe, 否则 PATH 中的 ffmpeg) 取一帧存为 jpg
    /// </summary>
    public class VideoThumbGetter : IDisposable
    {
        private string _videoFile;

        public void Load(string videoFile)
        {
            _videoFile = videoFile;
        }

        /// <param name="position">秒; 小于0取第一帧</param>
        public bool GetThumbnail(string thumbFile, int position, GetThumbTypeEnum type, int size)
        {
            string ffmpeg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.exe");
            string scale = type == GetThumbTypeEnum.SizeToHeight ? $"-1:{size}" : $"{size}:-1";
            var info = new ProcessStartInfo(File.Exists(ffmpeg) ? ffmpeg : "ffmpeg",
                $"-y -ss {Math.Max(position, 0)} -i \"{_videoFile}\" -frames:v 1 -vf scale={scale} \"{thumbFile}\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardError = true,
            };
            try
            {
                using (var process = Process.Start(info))
                {
                    process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode == 0 && File.Exists(thumbFile);
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
        }
    }
}
