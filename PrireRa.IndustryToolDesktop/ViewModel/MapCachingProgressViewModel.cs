/*
 * Downloads the map tiles covering the selected area of a map control by requesting each one from
 * every overlay provider, and reports progress through bindable properties. Start first lists tile
 * coordinates per zoom level on a separate thread, storing them in _list and adding their count to
 * All. It then walks that dictionary on a thread-pool task, calling CacheTiles for each tile and
 * updating Tip and ProgressValue. Stop cancels the shared _cts, which ends the wait for the list,
 * the tile loop and its delays. Stopped blocks overlapping runs and is set back to true when Start
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrireRa.IndustryToolDesktop.Views;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using GalaSoft.MvvmLight;
using System.Threading;
using System.Windows;

namespace PrireRa.IndustryToolDesktop.ViewModel
{
    public class MapCachingProgressViewModel : ViewModelBase
    {
        private int _ProgressValue;

        /// <summary>
        /// True while no run is active; Start only proceeds when it is true.
        /// </summary>
        private bool _Stopped;

        private string _Tip;

        /// <summary>
        /// Total number of tiles across all zoom levels, used as the divisor for the percentage.
        /// </summary>
        private int _All;

        private bool _IsEnabledCachingMapBtn;

        // 显示地图下载提示
        private bool _ShowDownMapTip;

        public string Tip
        {
            get => this._Tip;
            set { this.Set("Tip", ref this._Tip, value); }
        }

        public int All
        {
            get => _All;
            set
            {
                Set("All", ref _All, value);
            }
        }

        public int ProgressValue
        {
            get => this._ProgressValue;
            set { this.Set("ProgressValue", ref this._ProgressValue, value); }
        }

        public bool Stopped
        {
            get => this._Stopped;
            set { this.Set("Stopped", ref this._Stopped, value); }
        }

        public bool IsEnabledCachingMapBtn
        {
            get => _IsEnabledCachingMapBtn; 
            set => Set("IsEnabledCachingMapBtn", ref _IsEnabledCachingMapBtn, value);
        }

        public bool ShowDownMapTip
        {
            get => _ShowDownMapTip;
            set => Set("ShowDownMapTip", ref _ShowDownMapTip, value);
        }

        /// <summary>
        /// Tile coordinates keyed by zoom level, rebuilt at the start of each run.
        /// </summary>
        private readonly Dictionary<int, List<GPoint>> _list;

        public MapCachingProgressViewModel()
        {
            // Starting as stopped lets the first call to Start begin a run.
            _Stopped = true;
            _IsEnabledCachingMapBtn = true;
            _list = new Dictionary<int, List<GPoint>>();
        }

        /// <summary>
        /// Levels from Zoom up to 16 are cached, or only Zoom when it is above 16: Zoom 12 covers
        /// 12 to 16, while Zoom 18 covers only 18.
        /// </summary>
        public async void Start(MyGMapControl mapView, int Zoom)
        {
            if (Stopped)
            {
                Stopped = false;
                _cts = new CancellationTokenSource();
                var projection = mapView.MapProvider.Projection;
                var overlays = mapView.MapProvider.Overlays;
                Tip = "缓存中...";
                ProgressValue = 0;
                Func<Task> func = async () =>
                {
                    _list?.Clear();
                    All = 0;
                    _maxOfTiles = projection.GetTileMatrixMaxXY(Zoom);
                    // Signalled once the tile lists are built, so the task can wait for them and
                    // still be woken by Stop through the token.
                    var slim = new ManualResetEventSlim(false);
                    Thread thread = new Thread(() =>
                    {
                        try
                        {
                            int start = (Zoom > 16 ? Zoom : 16);
                            for (int i = Zoom; i <= start; i++)
                            {
                                if (!_cts.IsCancellationRequested)
                                {
                                    List<GPoint> areaTileList = projection.GetAreaTileList(
                                        mapView.SelectedArea, i, 0);
                                    _list.Add(i, areaTileList);
                                    All += areaTileList.Count;
                                }
                            }

                            slim.Set();
                        }
                        catch (ThreadAbortException)
                        {
                        }
                    });
                    thread.Start();
                    try
                    {
                        // Waiting with the token lets Stop end the wait without the listing
                        // finishing.
                        slim.Wait(_cts.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        thread.Abort();
                    }

                    // A run cancelled during listing skips downloading but still reaches the reset
                    // of the selected area and Stopped below.
                    if (_cts.IsCancellationRequested)
                        return;

                    try
                    {
                        int successTimes = 0;
                        int failedTimes = 0;
                        int finishedTimes = 0;
                        int percent = 0;
                        foreach (var item in _list)
                        {
                            for (int j = 0; j < item.Value.Count; j++)
                            {
                                var p = item.Value[j];
                                if (!CacheTiles(item.Key, p, overlays, _cts.Token))
                                {
                                    failedTimes++;
                                    // Each tile gets up to three attempts, with a one-second pause
                                    // before each retry; after the third failure the counter
                                    // resets and the tile is counted as finished anyway.
                                    if (failedTimes <= 2)
                                    {
                                        j--;
                                        await Task.Delay(1000, _cts.Token);
                                        continue;
                                    }

                                    failedTimes = 0;
                                }
                                else
                                {
                                    successTimes++;
                                    failedTimes = 0;
                                }
                                finishedTimes++;
                                // Integer division, so 37 finished of 200 gives 18 percent.
                                percent = (finishedTimes * 100 / All);
                                Tip = string.Format(((string)App.LangMgr.GetResource("TX_Progress")), finishedTimes, All, percent);
                                ProgressValue = percent;
                                // The short pause between tiles also throws TaskCanceledException
                                // once Stop is called, which ends the loop through the catch
                                // below.
                                await Task.Delay(100, _cts.Token);
                            }
                        }

                    }
                    catch (TaskCanceledException) { }
                };
                await Task.Run(func);

                // Clearing the selection and resetting Stopped runs whether the run completed or
                // was cancelled.
                mapView.SelectedArea = RectLatLng.Empty;
                Stopped = true;
            }
        }

        /// <summary>
        /// 下载图块
        /// </summary>
        private bool CacheTiles(int zoom, GPoint p, GMapProvider[] overlays, CancellationToken token)
        {
            // Returns true only when every overlay returned an image for this tile; a null overlay
            // array, a missing image or a cancellation gives false.
            if (overlays != null)
            {
                foreach (var overlay in overlays)
                {
                    if (!token.IsCancellationRequested)
                    {
                        Exception e;
                        PureImage pureImage;
                        if (overlay is TurkeyMapProvider)
                        {
                            // For this provider type the Y index is flipped against the top of the
                            // tile matrix: if Height is 15 and p.Y is 3, Y 12 is requested.
                            pureImage = Singleton<GMaps>.Instance.GetImageFrom(overlay,
                                new GPoint(p.X, overlay.Projection.GetTileMatrixMaxXY(zoom).Height - p.Y),
                                zoom, out e);
                        }
                        else
                        {
                            pureImage = Singleton<GMaps>.Instance.GetImageFrom(overlay,
                                p, zoom, out e);
                        }

                        if (pureImage != null)
                        {
                            // Only the request matters here; the returned image is not kept.
                            pureImage.Dispose();
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        public void Stop()
        {
            // The null check covers Stop being called before any run has created a token source.
            _cts?.Cancel();
        }

        private CancellationTokenSource _cts;

        private GSize _maxOfTiles;
    }
}
