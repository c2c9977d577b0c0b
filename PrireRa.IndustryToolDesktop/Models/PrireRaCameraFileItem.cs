/*
 * Holds one camera file entry for binding in a WPF view. The state flags, download progress and
 * thumbnail bytes raise property-change notification through MvvmLight's Set, which skips
 * unchanged values. The descriptive fields are plain auto-properties that raise none, so changes
 * made to them after binding are not pushed to the view.
 */
using System;
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class PrireRaCameraFileItem : ObservableObject
    {
        private bool _IsExisted;
        /// <summary>
        /// Set compares values, so assigning the same percentage again raises no notification.
        /// </summary>
        private float _DownloadPercent;
        private bool _IsSelected;
        private byte[] _Thumbnail;
        private bool _IsDownloading;

        public string Name { get; set; }

        public long Size { get; set; }

        public DateTime Date { get; set; }

        public int Duration { get; set; }

        public string Folder { get; set; }

        public int PageIndex { get; set; }

        public bool IsVideo { get; set; }

        public PrireRaCameraFileItem ItemThumbnailRef { get; set; }

        public bool IsExisted
        {
            get => _IsExisted;
            set => Set(nameof(IsExisted), ref _IsExisted, value);
        }

        public float DownloadPercent
        {
            get => _DownloadPercent;
            set => Set(nameof(DownloadPercent), ref _DownloadPercent, value);
        }

        public bool IsSelected
        {
            get => _IsSelected;
            set => Set(nameof(IsSelected), ref _IsSelected, value);
        }

        public byte[] Thumbnail
        {
            get => _Thumbnail;
            set => Set(nameof(Thumbnail), ref _Thumbnail, value);
        }

        public bool IsDownloading
        {
            get => _IsDownloading;
            set => Set(nameof(IsDownloading), ref _IsDownloading, value);
        }
    }
}
