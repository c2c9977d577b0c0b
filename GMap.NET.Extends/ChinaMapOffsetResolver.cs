/*
 * Converts coordinates between the China map system and standard coordinates by delegating to two
 * ChinaOffsetMap grids, one per direction, loaded from ACM.dat and CM.dat in the application base
 * directory. The static constructor builds a single instance and Instance exposes it, so both
 * files are read the first time the type is used. Each conversion passes longitude first to the
 * grid, which writes back [longitude, latitude]; the result is then swapped into a LatLng. The
 * async variants wait until no earlier call in the same direction is running, then run the
 * synchronous conversion on the thread pool.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Runtime.CompilerServices;

namespace GMap.NET.Extends
{
    /// <summary>
    ///     中国地图坐标修正器（单例）
    /// </summary>
    public sealed class ChinaMapOffsetResolver
    {
        /// <summary>
        /// Grid used by ChinaMapToStandard; while it is null that conversion returns its input
        /// unchanged.
        /// </summary>
        private ChinaOffsetMap _acm;

        /// <summary>
        /// Grid used by StandardToChinaMap, with the same null pass-through.
        /// </summary>
        private ChinaOffsetMap _cm;

        /// <summary>
        ///     中国地图 -> 标准坐标系
        /// </summary>
        /// <param name="lat">纬度</param>
        /// <param name="lng">经度</param>
        /// <returns>结果</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LatLng ChinaMapToStandard(double lat, double lng)
        {
            if ((_acm == null))
            {
                return new LatLng(lat, lng);
            }

            var fResPt = new double[2];
            // The grid writes longitude to index 0 and latitude to index 1, which is why the
            // indices are swapped when building the result.
            _acm.GetLonLatAfterOffset(lng, lat, fResPt);
            return new LatLng(fResPt[1], fResPt[0]);
        }

        private bool _performingChinaMapToStandard;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<LatLng> ChinaMapToStandardAsync(double lat, double lng)
        {
            // Calls are polled every 5 ms rather than queued, so waiting callers have no
            // guaranteed order.
            while (_performingChinaMapToStandard)
            {
                await Task.Delay(5).ConfigureAwait(false);
            }
            _performingChinaMapToStandard = true;
            // The flag is cleared only after the thread-pool conversion completes.
            var latLng = await Task.Run(() => ChinaMapToStandard(lat, lng));
            _performingChinaMapToStandard = false;
            return latLng;
        }

        /// <summary>
        ///     标准坐标系 -> 中国地图
        /// </summary>
        /// <param name="lat">纬度</param>
        /// <param name="lng">经度</param>
        /// <returns>结果</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LatLng StandardToChinaMap(double lat, double lng)
        {
            if ((_cm == null))
            {
                return new LatLng(lat, lng);
            }

            var fResPt = new double[2];
            _cm.GetLonLatAfterOffset(lng, lat, fResPt);
            return new LatLng(fResPt[1], fResPt[0]);
        }

        /// <summary>
        /// This flag is separate from _performingChinaMapToStandard, so calls in opposite
        /// directions do not wait on each other.
        /// </summary>
        private bool _performingStandardToChinaMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<LatLng> StandardToChinaMapAsync(double lat, double lng)
        {
            while (_performingStandardToChinaMap)
            {
                await Task.Delay(5).ConfigureAwait(false);
            }
            _performingStandardToChinaMap = true;
            var latLng = await Task.Run(() => StandardToChinaMap(lat, lng));
            _performingStandardToChinaMap = false;
            return latLng;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<Stream> LoadResourceAsync(string simpleName)
        {
            try
            {
                // The method contains no await, so the returned task is already complete, and any
                // failure such as a missing file yields null instead of an exception.
                var fs = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, simpleName + ".dat"), FileMode.Open, FileAccess.Read);
                var bytes = new byte[(int)fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                fs.Close();
                return new MemoryStream(bytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private System.IO.Stream LoadResourceAsync2(string simpleName)
        {
          
           // Unlike LoadResourceAsync, exceptions propagate here, so a missing or unreadable file
           // makes the type's static initialisation fail on first use.
           FileStream fs = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, simpleName + ".dat"), FileMode.Open, FileAccess.Read);
          
           byte[] bytes = new byte[(int)fs.Length];
           fs.Read(bytes, 0, bytes.Length);
           fs.Close();

            // The whole file is copied into memory, so the grid can seek freely without keeping
            // the file open.
            return new MemoryStream(bytes);
         
        }

        // 显式静态构造函数告诉C#编辑器
        // 不要将类型标记为beforefieldinit
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ChinaMapOffsetResolver()
        {
            p = new ChinaMapOffsetResolver();
        }

        // 然后添加一个私有构造函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ChinaMapOffsetResolver()
        {
            // ACM serves the China-map-to-standard direction and CM the reverse; each
            // ChinaOffsetMap reads its 16-byte header from the stream at once.
            _acm = new ChinaOffsetMap(LoadResourceAsync2("ACM"));
            _cm = new ChinaOffsetMap(LoadResourceAsync2("CM"));
        }

        // 此时声明instance变量
        private static readonly ChinaMapOffsetResolver p;

        // 并将其设置为属性
        public static ChinaMapOffsetResolver Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return p; }
        }
    }
}
