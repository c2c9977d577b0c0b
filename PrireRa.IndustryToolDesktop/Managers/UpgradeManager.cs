/*
 * Checks a web endpoint for a newer software version and downloads a file, resuming from a partial
 * local copy where possible. CheckIfNewVersionExisted calls NeedUpdateAsync with a 2000 ms limit.
 * NeedUpdateAsync fetches a JSON VersionInfo and compares dotted numeric versions parsed by
 * ConvertToIntArray. Download gets the remote size and last-modified time from GetHttpLength and
 * caches them in instance fields keyed by URL. It then continues from the local file's length
 * using a range request and stamps the finished file with the server time, so a later call can
 * recognise a complete, current file.
 */
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.VersionControl.Model;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Managers
{
    public class UpgradeManager
    {
        /// <summary>
        /// Keeps the server base URL and the software name, which NeedUpdateAsync joins into the
        /// version query path.
        /// </summary>
        public UpgradeManager(string softwareName, string httpUrl)
        {
            this._httpUrl = httpUrl;
            this._softwareName = softwareName;
        }

        /// <summary>
        /// Returns true only when the version comparison positively found a newer remote version.
        /// Any exception, including cancellation after the 2000 ms limit, yields (false, null).
        /// </summary>
        public async Task<(bool, VersionInfo)> CheckIfNewVersionExisted(string currentVersion)
        {
            try
            {
                var resultTuple = await NeedUpdateAsync(_httpUrl, _softwareName, currentVersion, 2000);
                // Comparing the nullable result to true turns an undetermined (null) comparison
                // into false.
                bool isNeedUpdate = resultTuple.Item1 == true;
                return (isNeedUpdate, resultTuple.Item2);
            }
            catch (Exception)
            {
                return (false, null);
            }
        }

        /// <summary>
        /// Returns true when the file is complete and current. Returns false when the local file is
        /// larger than the remote one, when the download is cancelled, or when the remote size is
        /// not positive. Returns null when the size probe fails or the transfer throws any other
        /// error.
        /// </summary>
        public async Task<bool?> Download(string url, string localfile, Action<int> percentChangedCallBack, CancellationTokenSource cts)
        {
            bool? result = false;
            Stream httpStream = null;
            try
            {
                // The size probe runs again only for a new URL or after a zero size was cached, so
                // repeated calls for the same URL reuse the cached size and time.
                if (string.IsNullOrEmpty(_preDownloadUrl) || _preDownloadUrl != url || _remoteFileSize == 0)
                {
                    _preDownloadUrl = url;
                    var httpLength = await GetHttpLength(url);
                    if (httpLength == null)
                    {
                        return null;
                    }
                    _remoteFileSize = httpLength.Item1;
                    _remoteFileModifiedTime = httpLength.Item2;
                }

                // A non-positive size, for example -1 when the server sends no Content-Length,
                // skips the transfer and leaves the result false.
                if (_remoteFileSize > 0)
                {
                    FileStream fileStream;
                    long localPosition;
                    if (File.Exists(localfile))
                    {
                        // OpenWrite keeps existing contents, so the current length becomes the
                        // resume offset.
                        fileStream = File.OpenWrite(localfile);                     
                        localPosition = fileStream.Length;
                        if (localPosition > _remoteFileSize)
                        {
                            //文件错误了，请重新开始
                            fileStream.Close();
                            result = false;
                            return result;
                        }
                        else if (localPosition == _remoteFileSize)
                        {
                            //文件下载完了 但是要检查时间 可能服务器上的文件被更新了
                            FileInfo fi = new FileInfo(localfile);
                            if (fi.LastWriteTime == _remoteFileModifiedTime)
                            {
                                result = true;
                                fileStream.Close();
                                return result;
                            }
                            else
                            {
                                fileStream.Close();
                                // FileMode.Create truncates the outdated file, so the transfer
                                // restarts from byte zero.
                                fileStream = new FileStream(localfile, FileMode.Create, FileAccess.ReadWrite);
                                localPosition = 0;
                                //重新开始下载
                            }
                        }
                        else
                        {
                            // A newly opened stream sits at position 0, so seeking forward by the
                            // length places new bytes after the existing data.
                            fileStream.Seek(localPosition, SeekOrigin.Current);
                        }

                    }
                    else
                    {
                        fileStream = new FileStream(localfile, FileMode.Create);
                        localPosition = 0;
                    }

                    try
                    {
                        HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                        if (localPosition > 0)
                        {
                            // Asks the server for bytes from the offset onward. For example, with
                            // 3000 of 10000 bytes on disk, the server should send the remaining
                            // 7000.
                            httpWebRequest.AddRange((int)localPosition);
                        }
                        Stream responseStream = (await httpWebRequest.GetResponseAsync().ConfigureAwait(false)).GetResponseStream();
                        httpStream = responseStream;
                        byte[] bytes = new byte[512];
                        int length = await responseStream.ReadAsync(bytes, 0, bytes.Length, cts.Token).ConfigureAwait(false);
                        // Counting starts at the resume offset, so the percentage covers the whole
                        // file and not just this session.
                        long totalReadBytes = localPosition;
                        while (length > 0)
                        {
                            totalReadBytes += length;
                            // Multiplying before dividing keeps integer precision. For example,
                            // 5120 of 10240 bytes gives 512000 / 10240 = 50.
                            int percent = (int)(totalReadBytes * 100 / _remoteFileSize);
                            fileStream.Write(bytes, 0, length);

                            // Runs once per chunk of up to 512 bytes, so the same percentage can
                            // be reported many times.
                            percentChangedCallBack?.Invoke(percent); // send progress report

                            length = await responseStream.ReadAsync(bytes, 0, bytes.Length, cts.Token).ConfigureAwait(false);
                        }

                        fileStream?.Close();
                        responseStream?.Close();
                        File.SetLastWriteTime(localfile, _remoteFileModifiedTime);
                        result = true;
                        bytes = null;
                    }
                    catch (OperationCanceledException)
                    {
                        // The partial file stays on disk, so a later call resumes from its length.
                        fileStream?.Close();
                        httpStream?.Close();
                        httpStream?.Dispose();
                        result = false;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.MainLog.Error(ex);
                        fileStream?.Close();
                        httpStream?.Close();
                        httpStream?.Dispose();
                        // Null separates network or IO failures from user cancellation, which
                        // returns false.
                        result = null;
                    }
                    finally
                    {
                        httpStream = null;
                    }


                }

            }
            catch (Exception)
            {
                httpStream = null;
                throw;
            }
            return result;
        }

        #region Private Methods
        private readonly string _httpUrl;
        private readonly string _softwareName;
        /// <summary>
        /// The size, time and URL fields are shared between Download calls. They let a resumed
        /// download skip the probe, and they are overwritten whenever the URL changes.
        /// </summary>
        private long _remoteFileSize;
        private DateTime _remoteFileModifiedTime;
        private string _preDownloadUrl;
        /// <summary>
        /// Issues a GET with 5000 ms timeouts and returns the content length and Last-Modified time
        /// only for a 200 response. Any other status, or any exception, is logged and yields null.
        /// </summary>
        private static async Task<Tuple<long, DateTime>> GetHttpLength(string url)
        {
            HttpWebResponse webResponse = null;
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                httpWebRequest.Timeout = 5000;
                httpWebRequest.ReadWriteTimeout = 5000;
                WebResponse webResponse2 = await httpWebRequest.GetResponseAsync();
                webResponse = (HttpWebResponse)webResponse2;
                if (webResponse.StatusCode == HttpStatusCode.OK)
                {
                    return new Tuple<long, DateTime>(webResponse.ContentLength, webResponse.LastModified);
                }
                webResponse.Close();
                webResponse.Dispose();
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error(ex);
                webResponse?.Close();
                webResponse?.Dispose();
                return null;
            }
        }

        /// <summary>
        /// 检查是否需要更新
        /// </summary>
        /// <param name="latestVersionUrl">下载最新版本号的Url</param>
        /// <param name="checkOvertime">请求服务器获得最新软件版本的超时时间，为了以防超时导致卡死主线程，单位为毫秒（Millisecond）</param>
        /// <param name="currentVersion">当前软件版本号</param>
        /// <returns>需要(true)/不需要(false)更新</returns>
        private static async Task<Tuple<bool?, VersionInfo>> NeedUpdateAsync(string latestVersionUrl, string softwareName, string currentVersion, int checkOvertime = 30000)
        {
            bool? needUpdate = null;
            VersionInfo versionInfo = null;
            // The query address is the base URL plus a fixed API path plus the software name.
            HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, latestVersionUrl + @"/api/VersionControl/QueryNewVersionByToken/" + softwareName);
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // The token cancels SendAsync after checkOvertime milliseconds. The resulting
                    // exception is rethrown to the caller.
                    using (CancellationTokenSource cancellationTokenSource = new CancellationTokenSource(checkOvertime))
                    {
                        using (HttpResponseMessage response = await httpClient.SendAsync(httpRequestMessage, cancellationTokenSource.Token))
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                var versionInfoJson = await response.Content.ReadAsStringAsync();
                                var versionInfoRemote = JsonConvert.DeserializeObject<VersionInfo>(versionInfoJson);
                                // A JSON body of null deserializes to null and is reported as "no
                                // update".
                                if (versionInfoRemote == null)
                                {
                                    return new Tuple<bool?, VersionInfo>(false, null);
                                }
                                versionInfo = new VersionInfo()
                                {
                                    Version = currentVersion,
                                };
                                // Compares components from left to right, and the first difference
                                // decides. For example, local 1.2.3 against remote 1.3.0 matches
                                // at index 0, then 3 > 2 at index 1 gives true. If all components
                                // are equal, or either string fails to parse, needUpdate stays
                                // null.
                                if (UpgradeManager.ConvertToIntArray(currentVersion, out var localArray) && UpgradeManager.ConvertToIntArray(versionInfoRemote.Version, out var remoteArray))
                                {
                                    for (int i = 0; i < localArray.Length; i++)
                                    {
                                        if (remoteArray[i] > localArray[i])
                                        {
                                            needUpdate = true;
                                            break;
                                        }
                                        else if (remoteArray[i] < localArray[i])
                                        {
                                            needUpdate = false;
                                            break;
                                        }
                                    }
                                }
                                // The remote information is returned whatever the comparison
                                // concluded.
                                versionInfo = versionInfoRemote;

                            }
                            else
                            {
                                // A non-success HTTP status leaves the result undetermined (null),
                                // which the caller treats as no update.
                                needUpdate = null;
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
            return new Tuple<bool?, VersionInfo>(needUpdate, versionInfo);
        }

        /// <summary>
        /// Splits on dots and parses each piece as an int. Returns false if any piece, such as
        /// "beta" in "1.2.beta", is not an integer, in which case the array is left only partly
        /// filled.
        /// </summary>
        private static bool ConvertToIntArray(string versionStr, out int[] intArray)
        {
            var splitArray = versionStr.Split('.');
            intArray = new int[splitArray.Length];
            try
            {
                for (int i = 0; i < intArray.Length; i++)
                {
                    intArray[i] = int.Parse(splitArray[i]);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        #endregion
    }
}
