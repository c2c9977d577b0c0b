/*
 * Counts and tracks the photo (.jpg) and video (.mp4, .mov) files under a camera drive folder.
 * Setting DriverPath points a FileSystemWatcher at that folder and its subfolders, and enables it
 * only when the folder exists. Watcher events then remove or re-path entries in Contents, raise
 * NeedToRefresh when a directory is renamed, or raise PicCount or VideoCount and fire
 * CreatedFromFileSystem for new media files. BeginGettingFilesCount recounts from zero by walking
 * DriverPath + "/Photo" on a background task. StopGettingFilesCount cancels that walk through the
 * shared _ctsLight token source.
 */
using PrireRa.IndustryToolDesktop.Models.CameraContents;
using GalaSoft.MvvmLight;
using Microsoft;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.VisualBasic;
using System.Windows.Controls;
namespace PrireRa.IndustryToolDesktop.Models
{
    // 相册
    public class CameraModel : ObservableObject
    {
        private string _name;
        private string _id;
        private int _picCount;
        private int _videoCount;
        private string _index;
        /// <summary>
        /// Created once in the constructor and reused for every DriverPath, so changing the path
        /// retargets the same watcher and its handlers.
        /// </summary>
        private readonly FileSystemWatcher _watcher;
        private string _driverPath;

        /// <summary>
        /// Raised through Set so bound views are notified; it is also written from the background
        /// counting task and from watcher callbacks.
        /// </summary>
        public int PicCount
        {
            get => _picCount;
            set => Set(ref _picCount, value);
        }
        public int VideoCount
        {
            get => _videoCount;
            set => Set(ref _videoCount, value);
        }
        public string ID
        {
            get => _id;
            set => Set(ref _id, value);
        }
        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }
        public string Index
        {
            get => _index;
            set => Set(ref _index, value);
        }
        public string DriverPath
        {
            get => _driverPath;
            // The existence check comes before assigning _watcher.Path, because FileSystemWatcher
            // rejects a path that is not an existing directory; for a missing folder the watcher
            // keeps its old Path but stops raising events.
            set
            {
                _driverPath = value;
                if (Directory.Exists(_driverPath))
                {
                    _watcher.Path = _driverPath;
                    _watcher.EnableRaisingEvents = true;
                }
                else
                {
                    _watcher.EnableRaisingEvents = false;
                }
            }
        }

        /// <summary>
        /// Replaced on each BeginGettingFilesCount, so StopGettingFilesCount cancels only the
        /// latest walk, and does nothing if no walk was ever started.
        /// </summary>
        private CancellationTokenSource _ctsLight;

        public CameraParam CameraParam { set; get; }

        public ObservableCollection<CameraContentBase> Contents { get; protected set; }

        public event EventHandler NeedToRefresh;
        public event EventHandler<ContentItemChangedEventArgs> CreatedFromFileSystem;
        public event EventHandler<ContentItemChangedEventArgs> DeletedFromFileSystem;

        public CameraModel()
        {
            Contents = new ObservableCollection<CameraContentBase>();
            CameraParam = new CameraParam();

            _watcher = new FileSystemWatcher
            {
                IncludeSubdirectories = true,
            };
            // Weak subscriptions mean the watcher's events do not keep this model alive; "Changed"
            // is subscribed but falls through the switch in Watcher_Event untouched.
            WeakEventManager<FileSystemWatcher, FileSystemEventArgs>.AddHandler(_watcher, "Created", Watcher_Event);
            WeakEventManager<FileSystemWatcher, FileSystemEventArgs>.AddHandler(_watcher, "Deleted", Watcher_Event);
            WeakEventManager<FileSystemWatcher, FileSystemEventArgs>.AddHandler(_watcher, "Changed", Watcher_Event);
            WeakEventManager<FileSystemWatcher, FileSystemEventArgs>.AddHandler(_watcher, "Renamed", Watcher_Event);
        }

        /// <summary>
        /// The counts are reset inside LightFunc, not here; a cancel makes Task.Delay throw
        /// TaskCanceledException, which ends the walk quietly and leaves the partial counts in
        /// place.
        /// </summary>
        public async void BeginGettingFilesCount()
        {
            Contents.Clear();
            _ctsLight = new CancellationTokenSource();
            try
            {
                await Task.Run(LightFunc, _ctsLight.Token);
            }
            catch (TaskCanceledException)// 收照片时取消，此时不执行任何操作
            {
            }
        }

        public void StopGettingFilesCount ()
        {
            _ctsLight?.Cancel();

        }


        /// <summary>
        /// Recurses depth-first, visiting all subfolders before this folder's own files; e.g. a
        /// folder holding a.JPG, b.mov and c.txt gives callbacks (1,0) then (0,1) and skips c.txt
        /// with no delay.
        /// </summary>
        private async Task GetContents(DirectoryInfo dir, Action<int, int> gotItemCallBack, CancellationTokenSource cts)
        {
            var dirs = dir.GetDirectories();

            foreach (var subDir in dirs)
            {
                await GetContents(subDir, gotItemCallBack, cts);
            }

            var files = dir.GetFiles();

            

            foreach (var fileInfo in files)
            {
                int picAdd = 0;
                int videoAdd = 0;
                
                if (fileInfo.Extension.ToLower() == ".jpg")
                {
                    picAdd = 1;
                }
                else if (fileInfo.Extension.ToLower() == ".mp4" || fileInfo.Extension.ToLower() == ".mov")
                {
                    videoAdd = 1;
                }
                if(picAdd>0|| videoAdd>0)
                {
                    gotItemCallBack?.Invoke(picAdd, videoAdd);
                    // The 5 ms pause paces the count updates and is also the only point where a
                    // cancel stops the recursion.
                    await Task.Delay(5, cts.Token);
                }
                    

            }
        }

        private void Watcher_Event(object sender, FileSystemEventArgs e)
        {
            switch (e.ChangeType)
            {
                case WatcherChangeTypes.Deleted:
                    // Removes only the first entry whose path matches exactly, since == compares
                    // strings case-sensitively; PicCount and VideoCount are not lowered.
                    for (var i = 0; i < Contents.Count; i++)
                    {
                        if (Contents[i].FileInfo.FullName == e.FullPath)
                        {
                            Contents.RemoveAt(i);
                            return;
                        }
                    }
                    break;
                case WatcherChangeTypes.Renamed:
                    var arg = e as RenamedEventArgs;

                    // Reads attributes at the new path because the old one no longer exists; a
                    // renamed directory changes every path beneath it, so a full refresh is
                    // requested instead.
                    bool bIsDir = (File.GetAttributes(e.FullPath) & System.IO.FileAttributes.Directory) == System.IO.FileAttributes.Directory;
                    if (bIsDir)
                    {
                        NeedToRefresh?.Invoke(this, EventArgs.Empty);
                        return;
                    }

                    // A renamed file keeps its Contents slot and only gets a FileInfo for its new
                    // path.
                    for (var i = 0; i < Contents.Count; i++)
                    {
                        if (Contents[i].FileInfo.FullName == arg.OldFullPath)
                        {
                            Contents[i].FileInfo = new FileInfo(e.FullPath);
                            return;
                        }
                    }
                    break;
                case WatcherChangeTypes.Created:
                    {
                        // Lowercasing makes the extension check case-insensitive, and the new
                        // item's FileInfo keeps that lowercased path.
                        var path = e.FullPath.ToLower();
                        if (path.EndsWith(".jpg"))
                        {
                            PicCount++;
                            var newItem = new Photo() { FileInfo = new FileInfo(path) };
                            CreatedFromFileSystem?.Invoke(this, new ContentItemChangedEventArgs(newItem));
                        }
                        else if (path.EndsWith(".mp4") || path.EndsWith(".mov"))
                        {
                            VideoCount++;
                            var newItem = new Video() { FileInfo = new FileInfo(path) };
                            CreatedFromFileSystem?.Invoke(this, new ContentItemChangedEventArgs(newItem));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Files directly in Photo are counted inline with a 5 ms delay after every file, media or
        /// not; e.g. Photo/x.jpg plus Photo/trip/y.mp4 gives PicCount 1 and VideoCount 1. If
        /// DriverPath does not exist, both stay 0.
        /// </summary>
        private async Task LightFunc()
        {
            PicCount = 0; VideoCount = 0;
            if (Directory.Exists(DriverPath))
            {
                var photoDir = new DirectoryInfo(DriverPath + "/Photo");
                foreach (var subDir in photoDir.GetDirectories())
                {
                    await GetContents(subDir, (picAdd, videoAdd) => { PicCount += picAdd; VideoCount += videoAdd; }, _ctsLight);
                }

                foreach (var fileInfo in photoDir.GetFiles())
                {
                    if (fileInfo.Extension.ToLower() == ".jpg")
                    {
                        PicCount++;
                    }
                    else if (fileInfo.Extension.ToLower() == ".mp4" || fileInfo.Extension.ToLower() == ".mov")
                    {
                        VideoCount++;
                    }
                    await Task.Delay(5, _ctsLight.Token);
                }

            }
        }
    }

    /// <summary>
    /// Carries the newly built Photo or Video to CreatedFromFileSystem handlers.
    /// </summary>
    public class ContentItemChangedEventArgs : EventArgs
    {
        public CameraContentBase Item { get; protected set; }

        public ContentItemChangedEventArgs(CameraContentBase item)
        {
            Item = item;
        }
    }
}
