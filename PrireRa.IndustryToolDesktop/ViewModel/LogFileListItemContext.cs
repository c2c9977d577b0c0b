using PrireRa.Copters;
using GalaSoft.MvvmLight;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    /// <summary>
    /// 飞行日志列表项上下文
    /// </summary>
    public class LogFileListItemContext : ObservableObject
    {
        /// <summary>
        /// Context
        /// </summary>
        public LogFileListItemContext()
        {
        }
        /// <summary>
        /// 飞行日志对象
        /// </summary>
        private LogFileListItem _LogFileListItem;
        /// <summary>
        /// 飞行日志对象
        /// </summary>
        public LogFileListItem LogFileListItem
        {
            get { return _LogFileListItem; }
            set { _LogFileListItem = value; }
        }

        /// <summary>
        /// 飞行日志时间(本地日志列表按它倒序)
        /// </summary>
        public System.DateTime DateTime
        {
            get { return _LogFileListItem?.TimeUtc ?? default(System.DateTime); }
        }

        /// <summary>
        /// 是否已经下载
        /// </summary>
        private bool _IsDownloaded;
        /// <summary>
        /// 是否已经下载
        /// <value>Default 'false'.</value>
        /// </summary>
        public bool IsDownloaded
        {
            get { return _IsDownloaded; }
            set { Set(() => IsDownloaded, ref _IsDownloaded, value); }
        }

        /// <summary>
        /// 文件名
        /// </summary>
        private string _Filename;
        /// <summary>
        /// 文件名
        /// </summary>
        public string Filename
        {
            get { return _Filename; }
            set { _Filename = value; }
        }

        /// <summary>
        /// 已选中
        /// <value>Default 'false'.</value>
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// 已选中
        /// <value>Default 'false'.</value>
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { Set(() => IsChecked, ref _IsChecked, value); }
        }

        /// <summary>
        /// 是否显示选择checkbox
        /// <value>Default 'false'.</value>
        /// </summary>
        private bool _IsShowedCheckBox;
        /// <summary>
        /// 是否显示选择checkbox
        /// <value>Default 'false'.</value>
        /// </summary>
        public bool IsShowedCheckBox
        {
            get { return _IsShowedCheckBox; }
            set { Set(() => IsShowedCheckBox, ref _IsShowedCheckBox, value); }
        }
    }
}
