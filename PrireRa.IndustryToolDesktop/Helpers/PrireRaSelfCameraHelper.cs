/*
 * Reads a camera's media list over HTTP on a given IP address, downloads recordings to disk or to
 * memory, and pulls JPEG thumbnails. Callers first get the page count, then fetch each page's
 * items. Each item keeps its page index, which every later download URL sends back along with the
 * item's name. Both thumbnail methods read a fixed window of the file, remote or local, and pass
 * it to one shared trimming routine.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Helpers
{
    using System.Runtime.CompilerServices;
    using PrireRa.IndustryToolDesktop.Models;

    static class PrireRaSelfCameraHelper
    {
        /// <summary>
        /// Reads the "Page" field of the start endpoint's JSON. A non-success status yields 0,
        /// which callers can treat as zero pages.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<int> GetAllPages(this HttpClient client, string ipAddress)
        {
            using var result = await client.GetAsync("http://" + ipAddress + "/api/media/start");
            if (result.IsSuccessStatusCode)
            {
                var jsonString = await result.Content.ReadAsStringAsync();
                return (int)JObject.Parse(jsonString)["Page"];
            }
            return 0;
        }

        /// <summary>
        /// Turns each element of the page's JSON array into an item stamped with pageIndex, because
        /// the download endpoints need both the name and the page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<IEnumerable<PrireRaCameraFileItem>> GetPageMediaInfoAsync(this HttpClient client, string ipAddress, int pageIndex)
        {
            var apiResult = await client.GetStringAsync($"http://{ipAddress}/api/media?page={pageIndex}");
            var ret = new List<PrireRaCameraFileItem>();
            var root = (JArray)JArray.Parse(apiResult);
            foreach (JToken childItem in root.Children())
            {
                var item = new PrireRaCameraFileItem
                {
                    Name = (string)childItem["Name"],
                    Size = (int)childItem["Size"],
                    Date = (DateTime)childItem["Timestamp"],
                    Duration = (int)childItem["Duration"],
                    Folder = (string)childItem["Folder"],
                    PageIndex = pageIndex
                };
                ret.Add(item);
            }

            return ret;
        }

        /// <summary>
        /// Streams the file to downloadSavePath, overwriting any existing file. Meanwhile a
        /// background loop reports progress on the item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task DownloadFileAsync(this HttpClient client, string ipAddress, PrireRaCameraFileItem item, string downloadSavePath, CancellationToken token)
        {
            using (var fileStream =
                await client.GetStreamAsync(
                    $"http://{ipAddress}/api/media/download?name={item.Name}&page={item.PageIndex}"))
            {
                using (var outputStream = File.Open(downloadSavePath, FileMode.Create))
                {
                    var isBreak = false;
                    // Every 200 ms this sets DownloadPercent to bytes written divided by
                    // item.Size. For example, 40960 of 81920 bytes gives 0.5. The loop ends when
                    // isBreak is set or the token cancels the delay.
                    var progressTask = Task.Run(async () =>
                    {
                        while (!isBreak)
                        {
                            item.DownloadPercent = (float)outputStream.Length / item.Size;
                            try
                            {
                                await Task.Delay(200, token);
                            }
                            catch
                            {
                                break;
                            }
                        }
                    });

                    try
                    {
                        await fileStream.CopyToAsync(outputStream, 81920, token);
                    }
                    finally
                    {
                        // This runs in finally, so the progress loop stops after a normal copy, a
                        // failure or a cancellation.
                        isBreak = true;
                    }
                }

                // The output stream is already closed here, so this timestamp comes after the last
                // write and matches the camera's recording time.
                if (File.Exists(downloadSavePath))
                {
                    File.SetLastWriteTime(downloadSavePath, item.Date);
                }
            }
        }
        
        /// <summary>
        /// Loads the whole file into memory and then marks the item fully downloaded and present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<byte[]> DownloadFileAsBufferAsync(this HttpClient client, string ipAddress, PrireRaCameraFileItem item)
        {
            using (var apiStream = await client.GetStreamAsync($"http://{ipAddress}/api/media/download?name={item.Name}&page={item.PageIndex}"))
            using (var ms = new MemoryStream())
            {
                await apiStream.CopyToAsync(ms);
                item.DownloadPercent = 1;
                item.IsExisted = true;

                // The memory stream is rewound before reading, because the copy left its position
                // at the end.
                var buffer = new byte[ms.Length];
                ms.Seek(0, SeekOrigin.Begin);
                await ms.ReadAsync(buffer, 0, buffer.Length);
                return buffer;
            }
        }

        /// <summary>
        /// Requests a byte range of the remote file and reads at most 6758 bytes. Each call creates
        /// and disposes its own client.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<byte[]> GetRemotingJpgThumbnail(string ipAddress, PrireRaCameraFileItem item)
        {
            var buffer = new byte[6758];
            var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Range", $"bytes={1242}-{8000}");

            using (var fileStream = await client.GetStreamAsync($"http://{ipAddress}/api/media/download?name={item.Name}&page={item.PageIndex}"))
            {
                var total = 0;
                int read;
                // One read may return fewer bytes than asked for, so this loops until the buffer
                // is full or the stream ends.
                while (total < buffer.Length && (read = await fileStream.ReadAsync(buffer, total, buffer.Length - total)) > 0)
                {
                    total += read;
                }
            }

            var isExisted = GetThumbmailBuffer(ref buffer);
            client.Dispose();
            return isExisted ? buffer : null;
        }
        /// <summary>
        /// Reads the same 6758-byte window, starting at offset 1242, from a local file. It returns
        /// null if the file is missing or no image is found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<byte[]> GetLocalJpgThumbnail(string filename)
        {
            if (File.Exists(filename))
            {
                var buffer = new byte[6758];
                using (var fileStream = new FileStream(filename,FileMode.Open,FileAccess.Read))
                {
                    fileStream.Position = 1242;
                    await fileStream.ReadAsync(buffer, 0, buffer.Length);
                }

                return GetThumbmailBuffer(ref buffer) ? buffer : null;
            }

            return null;
        }

        /// <summary>
        /// Finds the first JPEG start marker, FF D8. It then searches backwards from the end for
        /// the last FF D9 end marker at or after that point and cuts the buffer just after it.
        /// Bytes before the start marker are kept. It returns false, leaving the buffer unchanged,
        /// if either marker is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool GetThumbmailBuffer(ref byte[] buffer)
        {
            var isExisted = false;
            for (var i = 0; i < buffer.Length; i++)
            {
                if (buffer[i] == 0xFF && i < buffer.Length - 1 && buffer[i + 1] == 0xD8)
                {
                    for (var j = buffer.Length - 1; j >= i; j--)
                    {
                        if (buffer[j] == 0xD9 && j > 0 && buffer[j - 1] == 0xFF)
                        {
                            // For example, if FF is at index 4999 and D9 at 5000, the buffer
                            // shrinks to 5001 bytes.
                            Array.Resize(ref buffer, j + 1);
                            isExisted = true;
                            break;
                        }
                    }

                    break;
                }
            }

            return isExisted;
        }
    }
}
