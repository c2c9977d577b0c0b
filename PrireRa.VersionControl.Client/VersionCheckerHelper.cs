/*
 * Asks an update server for one software's latest version by sending an HTTP GET with the name as
 * the soft query parameter, with a timeout. A successful JSON body becomes a VersionInfo, and its
 * NeedUpdate extension compares it with the current version.
 */
using PrireRa.VersionControl.Model;
using PrireRa.VersionControl.Model.Extentions;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.VersionControl.Client
{
    public class VersionCheckerHelper
    {
        /// <summary>
        /// 检查是否需要更新
        /// </summary>
        /// <param name="latestVersionUrl">最新版本存储服务接口（服务端的接口服务地址）</param>
        /// <param name="softwareName">软件名称（标识1：文件夹名称/标识2：服务端软件清单包含的软件名）</param>
        /// <param name="currentVersion">当前版本</param>
        /// <param name="checkOvertime">请求服务端超时时间（单位：毫秒）</param>
        /// <returns></returns>
        public static async Task<(bool? NeedUpdate, VersionInfo newVersionInfo)> NeedUpdateAsync(string latestVersionUrl, string softwareName, string currentVersion, int checkOvertime = 30 * 1000)
        {
            // Stays false with null info when the server returns a non-success status or a JSON
            // body that deserializes to null.
            bool? needUpdate = false;

            VersionInfo newVersionInfo = null;

            var getVersionCollectionRequest = new HttpRequestMessage(HttpMethod.Get, $"{latestVersionUrl}?soft={softwareName}");
            var getVsersionCollectionHttpClient = new HttpClient();

            //请求检查更新服务端检查是否有更新
            var tokenSource = new CancellationTokenSource(checkOvertime);

            // ContinueWith runs even when the send faults or is cancelled, so those cases reach
            // the else branch instead of throwing. Unwrap makes the await also wait for the body
            // read inside the async lambda.
            await getVsersionCollectionHttpClient.SendAsync(getVersionCollectionRequest, tokenSource.Token).ContinueWith(async task =>
            {
                if (task.Status == TaskStatus.RanToCompletion && task.Result != null)
                {
                    if (task.Result.IsSuccessStatusCode)
                    {
                        var versionInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<VersionInfo>(await task.Result.Content.ReadAsStringAsync());

                        if (versionInfo == null)
                            return;

                        needUpdate = versionInfo.NeedUpdate(currentVersion);
                        newVersionInfo = versionInfo;
                    }
                }
                else
                {
                    // Null marks that the request faulted or timed out, as distinct from a server
                    // answer.
                    needUpdate = null;
                }
            }).Unwrap();

            return (needUpdate, newVersionInfo);
        }
    }
}
