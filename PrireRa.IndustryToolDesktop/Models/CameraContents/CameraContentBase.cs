/*
 * Shared base for items on a camera's storage. It holds the file, its size and times, a position
 * (Lat, Lng, Alt, Yaw) and preview data. Properties whose setters go through Set raise change
 * notification. Subclasses override LoadPreviewDate to fill in the preview and position. The
 * default Export is a plain file copy.
 */
using GalaSoft.MvvmLight;
using System;
using System.IO;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Models.CameraContents
{
    public abstract class CameraContentBase : ObservableObject
    {
        private byte[] _thumbnailBitmapBuffer;
        private double _lat;
        private double _lng;
        private FileInfo _fileInfo;
        private String _thumbmainFileName;

        public FileInfo FileInfo
        {
            get => _fileInfo; set => Set(ref _fileInfo, value);
        }

        public long FileSize { get; set; }
        public DateTime CreatedTime { get; set; }
        public float Alt { get; protected set; }
        public float Yaw { get; protected set; }

        public double Lng { get => _lng; set => Set(ref _lng, value); }
        public double Lat { get => _lat; set => Set(ref _lat, value); }
        public byte[] ThumbnailBitmapBuffer { get => _thumbnailBitmapBuffer; set => Set(ref _thumbnailBitmapBuffer, value); }
        public string ThumbmainFileName { get => _thumbmainFileName; set => Set(ref _thumbmainFileName, value); }

        /// <summary>
        /// 异步加载预览图 json文本缓缩略图 地址等数据
        /// </summary>
        public virtual async Task LoadPreviewDate()
        { }

        /// <summary>
        /// Only this class and its subclasses can set this flag; the base leaves it false.
        /// </summary>
        public bool IsLoadedPreviewData { get; protected set; } = false;

        /// <summary>
        /// 导出至指定地址
        /// </summary>
        public virtual void Export(string destFileName)
        {
            // Overwrites any existing destination, then copies the source's last-write time so the
            // export keeps the original timestamp.
            File.Copy(FileInfo.FullName, destFileName, true);
            File.SetLastWriteTime(destFileName, FileInfo.LastWriteTime);
        }
    }
}
