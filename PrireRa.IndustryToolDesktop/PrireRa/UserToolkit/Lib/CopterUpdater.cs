/*
 * Downloads drone firmware and parameter backups from the CDN, flashes the firmware over a serial
 * bootloader, and writes the parameter backup back to the copter. Update info is cached for 20
 * minutes and shared by both download methods, and the downloaded firmware and parameter files
 * stay in temp files until RemoveTempFiles. UpdateFirmwareAsync is the only place that assigns
 * _copter, so RestoreParamsAsync, which sets parameters and writes a takeoff mission through that
 * field, needs an earlier firmware update on the same instance. Flash progress goes out through
 * the UpdateProgressChanged event, while restore progress goes out through the two bound
 * ParamsRestoration properties.
 */
using GalaSoft.MvvmLight;
using log4net;
using Newtonsoft.Json;
using px4uploader;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.UserToolkit.Models;
using System.Windows.Forms;

namespace PrireRa.UserToolkit.Lib
{
    /// <summary>
    /// 提供无人机更新器功能实现
    /// </summary>
    public class CopterUpdater : ObservableObject
    {
        /// <summary>
        /// Target of parameter writes, the reboot and the takeoff mission; assigned only in
        /// UpdateFirmwareAsync.
        /// </summary>
        private ICopter _copter;
        /// <summary>
        /// Version of the firmware held at _firmwareFilePath; int.MinValue means nothing has been
        /// downloaded yet.
        /// </summary>
        private int _downloadedFirmwareVersion = int.MinValue;
        private string _firmwareFilePath;
        private bool _isUpdatingFirmware;
        /// <summary>
        /// DateTime.MinValue makes the 20-minute age check fail on first use, which forces a fetch.
        /// </summary>
        private DateTime _lastDownloadUpdateInfoTime = DateTime.MinValue;
        private List<Locationwp> _missions = new List<Locationwp>();
        /// <summary>
        /// Filled only by SetTakeoffAsync.
        /// </summary>
        private List<Locationwp> _missionsToWrite = new List<Locationwp>();
        private string _paramSettingsFilePath;

        private string _ParamsRestorationInfo;

        /// <summary>
        /// Restoration info
        /// </summary>
        public string ParamsRestorationInfo
        {
            get { return _ParamsRestorationInfo; }
            // MvvmLight Set raises PropertyChanged only when the value changes, so each += append
            // below notifies bound views.
            set { this.Set("ParamsRestorationInfo", ref _ParamsRestorationInfo, value); }
        }

        private int _ParamsRestorationPercent = 0;
        public int ParamsRestorationPercent
        {
            get { return _ParamsRestorationPercent; }
            set { this.Set("ParamsRestorationPercent", ref _ParamsRestorationPercent, value); }
        }

        private UpdateInfo _UpdateInfo;
        /// <summary>
        /// 获取无人机最新版本更新信息
        /// </summary>
        public UpdateInfo UpdateInfo
        {
            get { return _UpdateInfo; }
            set { this.Set("UpdateInfo", ref _UpdateInfo, value); }
        }
        /// <summary>
        /// Raised synchronously from UpdateProgress with a percent, a stage flag and an optional
        /// exception.
        /// </summary>
        public event EventHandler<FirmwareUpdateProgressEventArgs> UpdateProgressChanged;
        /// <summary>
        /// Raised once per flash attempt, after the reboot request and before the serial port scan.
        /// </summary>
        public event EventHandler<NeedConfirmOutsideEventArgs> NeedConfirmOutside;

        /// <summary>
        /// Resets the restore log and percent so that a new restore starts from empty.
        /// </summary>
        public void ClearParamRestorationStatus()
        {
            ParamsRestorationInfo = null;
            ParamsRestorationPercent = 0;
        }
        /// <summary>
        /// (异步)下载无人机更新固件
        /// </summary>
        /// <returns></returns>
        public async Task<FirmwareUpdateResult> DownloadFirmwareAsync(ICopter copter, CancellationToken cancellationToken)
        {
            // Fetches update info again if none is held or the last fetch is more than 20 minutes
            // old.
            if (UpdateInfo == null || (DateTime.Now.AddMinutes(-20) > _lastDownloadUpdateInfoTime))
            {
                UpdateInfo = await DownloadUpdateInfoAsync(cancellationToken);
                _lastDownloadUpdateInfoTime = DateTime.Now;
            }
            var imv = UpdateInfo.version;

            // Only a strictly greater server version counts as newer; an equal version returns
            // AlreadyUpToDate without downloading.
            if (!(imv > copter.FirmwareVersion))
            {
                return FirmwareUpdateResult.AlreadyUpToDate;
            }

            // Downloads again when the server version is newer than the cached one or the file is
            // gone. File.Exists(null) is false, so a cleared path also triggers a download.
            // Example: cached 5 and server 6 downloads; cached 5, server 5 and the file present
            // reuses the file.
            if (UpdateInfo.version > _downloadedFirmwareVersion || !File.Exists(_firmwareFilePath))
            {
                string firmwareDownloadUri = HttpAddressConfig.CopterCdnServerDomain + UpdateInfo.firmware;
                // Path.GetTempFileName creates an empty file, and DownloadFileAsync overwrites it.
                _firmwareFilePath = GetTempFilePath();
                await DownloadFileAsync(firmwareDownloadUri, _firmwareFilePath, cancellationToken);
                // Recorded only after the copy finishes, so a failed download is retried on the
                // next call.
                _downloadedFirmwareVersion = UpdateInfo.version;
            }

            // Also returned when an existing cached file is reused.
            return FirmwareUpdateResult.DownloadedFirmware;
        }
        /// <summary>
        /// (异步)下载无人机参数备份
        /// </summary>
        /// <returns></returns>
        public async Task DownloadParamSettingsAsync(CancellationToken cancellationToken)
        {
            //下载参数文件
            if (!File.Exists(_paramSettingsFilePath))
            {
                // Same 20-minute rule, but it is reached only when no parameter file exists, so an
                // existing file is reused whatever the server version.
                if (UpdateInfo == null || (DateTime.Now.AddMinutes(-20) > _lastDownloadUpdateInfoTime))
                {
                    UpdateInfo = await DownloadUpdateInfoAsync(cancellationToken);
                    _lastDownloadUpdateInfoTime = DateTime.Now;
                }
                string paramDownloadUri = HttpAddressConfig.CopterCdnServerDomain + UpdateInfo.param;
                _paramSettingsFilePath = GetTempFilePath();
                await DownloadFileAsync(paramDownloadUri, _paramSettingsFilePath, cancellationToken);
            }
        }
        /// <summary>
        /// (异步)下载更新信息
        /// </summary>
        /// <returns></returns>
        public async Task<UpdateInfo> DownloadUpdateInfoAsync(CancellationToken cancellationToken)
        {
            // 最近更新信息
            string updateInfoString = await DownloadStringAsync($"{HttpAddressConfig.CopterCdnServerDomain}/Firmware/uav_1_upgrade.json", cancellationToken);
            // DownloadStringAsync does not check the HTTP status, so the body of an error response
            // also reaches the deserializer.
            return JsonConvert.DeserializeObject<UpdateInfo>(updateInfoString);
        }
        /// <summary>
        /// 清除临时文件
        /// </summary>
        public void RemoveTempFiles()
        {
            // Deletes both temp files but clears only the firmware path. The stale parameter path
            // then fails File.Exists, so the next DownloadParamSettingsAsync fetches the file
            // again.
            if (_firmwareFilePath != null && File.Exists(_firmwareFilePath))
            {
                File.Delete(_firmwareFilePath);
            }
            if (_paramSettingsFilePath != null && File.Exists(_paramSettingsFilePath))
            {
                File.Delete(_paramSettingsFilePath);
            }
            _firmwareFilePath = null;
        }
        /// <summary>
        /// (异步)还原无人机参数
        /// </summary>
        /// <returns></returns>
        public async Task RestoreParamsAsync(string fileName = null, CancellationTokenSource cts = null)
        {
            // Progress scale for restore: 1 at start, 3 to 69 during calibration, 69 to 89 across
            // the file lines, and 100 after the takeoff mission.
            ParamsRestorationInfo = ("开始恢复...");
            ParamsRestorationPercent = 1;

            //校准自动驾驶仪对主摇杆死区位置的遥控输入采控值
            await CalibrateChannelDataAsync(cts);

            // A given file name replaces the stored path, so later calls without a name reuse that
            // file.
            if (!string.IsNullOrEmpty(fileName))
            {
                _paramSettingsFilePath = fileName;
            }

            // The path must come from fileName or from DownloadParamSettingsAsync; it is null
            // otherwise.
            var ss = System.IO.File.ReadAllLines(_paramSettingsFilePath);

            for (var i = 0; i < ss.Length; i++)
            {
                // Each line must read "name,value"; only the first two fields are used. A line
                // without a comma throws IndexOutOfRangeException and ends the restore.
                var kv = ss[i].Split(',');
                ParamsRestorationInfo += kv[0] + ": " + kv[1] + "   成功!\r\n";
                // The invariant culture makes "." the decimal separator whatever the system
                // locale.
                await SetParamAsync(kv[0], float.Parse(kv[1], CultureInfo.InvariantCulture), cts);
                // Spreads the lines over 69 to 89. Example: with 10 lines, i = 5 gives 69 +
                // (int)(2 * 5) = 79, and the last line (i = 9) gives 87.
                ParamsRestorationPercent = 69 + (int)(20f / ss.Length * i);
                // A cancelled token makes this delay throw TaskCanceledException, which stops the
                // restore between parameters.
                await Task.Delay(10, cts?.Token ?? CancellationToken.None);
            }

            ParamsRestorationInfo += "参数还原完毕，发送起飞任务中。。。\r\n";

            // Writes through _copter, so this step also depends on an earlier UpdateFirmwareAsync
            // call.
            await SetTakeoffAAsync(_copter);
            ParamsRestorationInfo += "发送起飞任务成功!\r\n";
            ParamsRestorationPercent = 100;
        }
        public async Task<FirmwareUpdateResult> UpdateFirmwareAsync(ICopter copter, CancellationTokenSource cancellationToken)
        {
            // Uses the path last stored by DownloadFirmwareAsync. That path is null before any
            // download and after RemoveTempFiles.
            return await UpdateFirmwareAsync(copter, _firmwareFilePath, cancellationToken);
        }
        /// <summary>
        /// (异步)更新无人机固件
        /// </summary>
        /// <param name="copter"></param>
        /// <param name="firmwareFilename"></param>
        /// <returns></returns>
        public async Task<FirmwareUpdateResult> UpdateFirmwareAsync(ICopter copter, string firmwareFilename, CancellationTokenSource cancellationToken)
        {
            _copter = copter;
            // Progress 0 is reported before the hex file is parsed.
            UpdateProgress(0, FirmwareUpdateStateFlag.ReadingHexFile);

            px4uploader.Firmware fw;
            try
            {
                fw = Firmware.ProcessFirmware(firmwareFilename);
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error(ex);
                // A firmware file that can't be parsed returns before the copter is rebooted.
                return FirmwareUpdateResult.FirmwareFileError;
            }

            try
            {
                // Errors from the reboot or disconnect are logged only; the flash continues and
                // still scans for a bootloader.
                await PrepareForFirmwareUpdateAsync();
            }
            catch (Exception ex)
            {
                LogHelper.MainLog.Error(ex);
            }

            NeedConfirmOutsideEventArgs eventArgs = new NeedConfirmOutsideEventArgs();
            // Handlers run synchronously, so the 3-second wait starts only after every handler has
            // returned.
            NeedConfirmOutside?.Invoke(this, eventArgs);

            await Task.Delay(3000);

            // The as cast gives null for a non-serial connection. The PortName access then throws
            // inside the try, and the result stays None.
            var ssp = ((ICopterCommunication)_copter).Connection as SerialPortConnection;
            FirmwareUpdateResult updateResult = FirmwareUpdateResult.None;
            try
            {
                // Every exception here is swallowed, including cancellation from the cts delays,
                // and the method then returns None.
                updateResult = await UpdateFirmwareCore(fw, ssp.PortName, cancellationToken);
            }
            catch (Exception)
            {
            }
            return updateResult;
        }
        /// <summary>
        /// Writes RC1 to RC8 in three passes: 0/3000/0 for MAX/MIN/TRIM, then the final values
        /// twice. Progress rises by 3 per channel group, from 3 to 69.
        /// </summary>
        private async Task CalibrateChannelDataAsync(CancellationTokenSource cts)
        {
            ParamsRestorationInfo += ("自动校准开始...\r\n");
            await SetParamAsync("RC1_MAX", 0, cts);

            await SetParamAsync("RC1_MIN", 3000, cts);

            await SetParamAsync("RC1_TRIM", 0, cts);

            ParamsRestorationPercent = (3);

            await SetParamAsync("RC2_MAX", 0, cts);

            await SetParamAsync("RC2_MIN", 3000, cts);

            await SetParamAsync("RC2_TRIM", 0, cts);

            ParamsRestorationPercent = (6);

            await SetParamAsync("RC3_MAX", 0, cts);

            await SetParamAsync("RC3_MIN", 3000, cts);

            await SetParamAsync("RC3_TRIM", 0, cts);

            ParamsRestorationPercent = (9);

            await SetParamAsync("RC4_MAX", 0, cts);

            await SetParamAsync("RC4_MIN", 3000, cts);

            await SetParamAsync("RC4_TRIM", 0, cts);

            ParamsRestorationPercent = (12);

            // RC_SCALE_ALL1 is written only in this first pass.
            await SetParamAsync("RC_SCALE_ALL1", 0, cts);

            await SetParamAsync("RC5_MAX", 0, cts);

            await SetParamAsync("RC5_MIN", 3000, cts);

            await SetParamAsync("RC5_TRIM", 0, cts);

            ParamsRestorationPercent = (15);

            await SetParamAsync("RC6_MAX", 0, cts);

            await SetParamAsync("RC6_MIN", 3000, cts);

            await SetParamAsync("RC6_TRIM", 0, cts);

            ParamsRestorationPercent = (18);

            await SetParamAsync("RC7_MAX", 0, cts);

            await SetParamAsync("RC7_MIN", 3000, cts);

            await SetParamAsync("RC7_TRIM", 0, cts);

            ParamsRestorationPercent = (21);

            await SetParamAsync("RC8_MAX", 0, cts);

            await SetParamAsync("RC8_MIN", 3000, cts);

            await SetParamAsync("RC8_TRIM", 0, cts);

            ParamsRestorationInfo += ("自动校准参数发送成功！\r\n");
            ParamsRestorationPercent = (24);

            // Thread.Sleep blocks the calling thread for 2 seconds and ignores the cancellation
            // token, unlike Task.Delay.
            System.Threading.Thread.Sleep(2000);

            ParamsRestorationInfo += ("结束校准命令发送...\r\n");

            ParamsRestorationInfo += ("校准摇杆1上限: 开始校准...\r\n");
            // Second pass: MAX 1100 and MIN 1900 on every channel; TRIM is 1500 on channels 1, 2,
            // 4 and 8 and 1100 on channels 3, 5, 6 and 7.
            await SetParamAsync("RC1_MAX", 1100, cts);

            await SetParamAsync("RC1_MIN", 1900, cts);

            await SetParamAsync("RC1_TRIM", 1500, cts);

            ParamsRestorationPercent = (27);

            await SetParamAsync("RC2_MAX", 1100, cts);

            await SetParamAsync("RC2_MIN", 1900, cts);

            await SetParamAsync("RC2_TRIM", 1500, cts);

            ParamsRestorationPercent = (30);

            await SetParamAsync("RC3_MAX", 1100, cts);

            await SetParamAsync("RC3_MIN", 1900, cts);

            await SetParamAsync("RC3_TRIM", 1100, cts);

            ParamsRestorationPercent = (33);

            await SetParamAsync("RC4_MAX", 1100, cts);

            await SetParamAsync("RC4_MIN", 1900, cts);

            await SetParamAsync("RC4_TRIM", 1500, cts);

            ParamsRestorationPercent = (36);

            await SetParamAsync("RC5_MAX", 1100, cts);

            await SetParamAsync("RC5_MIN", 1900, cts);

            await SetParamAsync("RC5_TRIM", 1100, cts);

            ParamsRestorationPercent = (39);

            await SetParamAsync("RC6_MAX", 1100, cts);

            await SetParamAsync("RC6_MIN", 1900, cts);

            await SetParamAsync("RC6_TRIM", 1100, cts);

            ParamsRestorationPercent = (42);

            await SetParamAsync("RC7_MAX", 1100, cts);

            await SetParamAsync("RC7_MIN", 1900, cts);

            await SetParamAsync("RC7_TRIM", 1100, cts);

            ParamsRestorationPercent = (45);

            await SetParamAsync("RC8_MAX", 1100, cts);

            await SetParamAsync("RC8_MIN", 1900, cts);

            await SetParamAsync("RC8_TRIM", 1500, cts);

            // The same eight-channel values are written again; progress continues from 48 to 66.
            await SetParamAsync("RC1_MAX", 1100, cts);

            await SetParamAsync("RC1_MIN", 1900, cts);

            await SetParamAsync("RC1_TRIM", 1500, cts);

            ParamsRestorationPercent = (48);

            await SetParamAsync("RC2_MAX", 1100, cts);

            await SetParamAsync("RC2_MIN", 1900, cts);

            await SetParamAsync("RC2_TRIM", 1500, cts);

            ParamsRestorationPercent = (51);

            await SetParamAsync("RC3_MAX", 1100, cts);

            await SetParamAsync("RC3_MIN", 1900, cts);

            await SetParamAsync("RC3_TRIM", 1100, cts);

            ParamsRestorationPercent = (54);

            await SetParamAsync("RC4_MAX", 1100, cts);

            await SetParamAsync("RC4_MIN", 1900, cts);

            await SetParamAsync("RC4_TRIM", 1500, cts);

            ParamsRestorationPercent = (57);

            await SetParamAsync("RC5_MAX", 1100, cts);

            await SetParamAsync("RC5_MIN", 1900, cts);

            await SetParamAsync("RC5_TRIM", 1100, cts);

            ParamsRestorationPercent = (60);

            await SetParamAsync("RC6_MAX", 1100, cts);

            await SetParamAsync("RC6_MIN", 1900, cts);

            await SetParamAsync("RC6_TRIM", 1100, cts);

            ParamsRestorationPercent = (63);

            await SetParamAsync("RC7_MAX", 1100, cts);

            await SetParamAsync("RC7_MIN", 1900, cts);

            await SetParamAsync("RC7_TRIM", 1100, cts);

            ParamsRestorationPercent = (66);

            await SetParamAsync("RC8_MAX", 1100, cts);

            await SetParamAsync("RC8_MIN", 1900, cts);

            await SetParamAsync("RC8_TRIM", 1500, cts);

            ParamsRestorationInfo += ("发送校准结束命令...\r\n");
            ParamsRestorationInfo += ("自动校准已完成。\r\n");
            // Ends at 69, the base that RestoreParamsAsync uses for the parameter lines.
            ParamsRestorationPercent = (69);
        }

        /// <summary>
        /// (异步)通过下载文件
        /// </summary>
        /// <param name="requestUri">资源地址</param>
        /// <param name="destPath">目标保存地址</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task DownloadFileAsync(string requestUri, string destPath, CancellationToken cancellationToken)
        {
            // A new HttpClient is created for each download.
            HttpClient httpClient = new HttpClient();
            HttpResponseMessage response = await httpClient.GetAsync(requestUri, cancellationToken);
            if (!response.IsSuccessStatusCode)
            {
                // The temp file is deleted before EnsureSuccessStatusCode throws
                // HttpRequestException.
                File.Delete(destPath); // 留下的空临时文件下次会被当作已下载的文件
            }
            // File.Create truncates the existing empty temp file before the body is copied in.
            using (HttpResponseMessage responseMessage = response.EnsureSuccessStatusCode())
            using (FileStream destStream = File.Create(destPath))
            {
                await responseMessage.Content.CopyToAsync(destStream);
            }
        }

        /// <summary>
        /// (异步)下载文件
        /// </summary>
        /// <param name="requestUri"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private async Task<string> DownloadStringAsync(string requestUri, CancellationToken cancellationToken)
        {
            // Returns the body whatever the status code; only network errors and cancellation
            // throw.
            HttpClient httpClient = new HttpClient();
            using (HttpResponseMessage responseMessage = await httpClient.GetAsync(requestUri, cancellationToken))
            {
                return await responseMessage.Content.ReadAsStringAsync();
            }
        }

        private string GetTempFilePath()
        {
            return Path.GetTempFileName();
        }

        private async Task SetParamAsync(string paramName, float paramValue, CancellationTokenSource cts)
        {
            // Loops until the copter accepts the value.
            while (true)
            {
                try
                {
                    // Passes 1000 as the third argument. Success leaves the loop through the
                    // return.
                    await _copter.SetParamAsync(paramName, paramValue, 1000).ConfigureAwait(false);
                    return;
                }
                catch (TimeoutException ex)
                {
                    // Only TimeoutException is retried, after 50 ms; other exceptions propagate.
                    // With a null cts the loop can only end by success or a non-timeout error.
                    await Task.Delay(50, cts?.Token ?? CancellationToken.None);
                    continue;
                }
            }
        }

        private async Task<bool> SetTakeoffAAsync(ICopter copter)
        {
            var writeResult = await WriteTakeOffWaypointsAsync(copter).ConfigureAwait(false);
            // True only for a Succeeded result.
            return writeResult.Type == MissionReadWriteResultType.Succeeded;
        }
        /// <summary>
        /// Fills _missionsToWrite with two Locationwp entries, id 16 and then id 22 at alt 10, and
        /// then calls the same writer that SetTakeoffAAsync uses.
        /// </summary>
        private async Task SetTakeoffAsync(ICopter copter)
        {
            _missionsToWrite.Clear();

            Locationwp l2 = new Locationwp();
            l2.options = 1;
            l2.id = 16;//MAV_CMD_NAV_WAYPOINT
            l2.p1 = 0;
            l2.p2 = 0;
            l2.p3 = 0;
            l2.p4 = 0;
            l2.alt = 0;
            l2.lat = 23.08456802368164;//纬度
            l2.lng = 113.6714096069336;//经度
            _missionsToWrite.Add(l2);

            Locationwp l1 = new Locationwp();
            l1.options = 1;
            l1.id = 22;//MAV_CMD_NAV_TAKEOFF
            l1.p1 = 0;
            l1.p2 = 0;
            l1.p3 = 0;
            l1.p4 = 0;
            l1.alt = 10;
            l1.lat = 0;
            l1.lng = 0;
            _missionsToWrite.Add(l1);

            await WriteTakeOffWaypointsAsync(copter).ConfigureAwait(false);
        }
        /// <summary>
        /// (异步)准备固件更新
        /// </summary>
        /// <returns></returns>
        private async Task PrepareForFirmwareUpdateAsync()
        {
            // 无人机要切换到bootloader模式需要先重启并断开链接
            await _copter.RebootAsync(true).ConfigureAwait(false);
            // The reboot is sent first, while the link is still open, and the connection is
            // dropped afterwards.
            await _copter.DisconnectAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Scans every serial port name for a bootloader for up to 30 seconds. The first port whose
        /// identify call succeeds decides the result, because every later branch returns.
        /// </summary>
        private async Task<FirmwareUpdateResult> UpdateFirmwareCore(Firmware fw, string port, CancellationTokenSource cts)
        {
            DateTime deadline = DateTime.Now.AddSeconds(30);
            // The deadline is checked only before each full scan, so one scan can run past 30
            // seconds.
            while (DateTime.Now < deadline)
            {
                var allPorts = SerialPort.GetPortNames();
                foreach (var tport in allPorts)
                {
                    UpdateProgress(5, FirmwareUpdateStateFlag.Connecting);
                    Uploader uploader;
                    try
                    {
                        // Opens the bootloader link at 115200 baud.
                        uploader = new Uploader(tport, 115200);
                    }
                    catch (Exception ex)
                    {
                        // If the port fails to open, the scan waits 500 ms and moves to the next
                        // port.
                        await Task.Delay(500, cts.Token);
                        continue;
                    }
                    try
                    {
                        // If identify fails, the port is closed and the scan moves on without a
                        // wait.
                        uploader.identify();
                        UpdateProgress(10, FirmwareUpdateStateFlag.Authenticating);

                        uploader.ProgressEvent += new Uploader.ProgressEventHandler(uploader_ProgressEvent);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.MainLog.Error(ex);
                        uploader.close();
                        continue;
                    }

                    // From here every outcome returns, so no other port is tried.
                    await Task.Delay(500, cts.Token);

                    try
                    {
                        uploader.skipotp = true;
                        // With skipotp set, a failure still returns Failed.
                        uploader.verifyotp();
                    }
                    catch
                    {
                        uploader.close();
                        return FirmwareUpdateResult.Failed;
                    }

                    try
                    {
                        // An IOException means the link dropped and returns ConnectionBroken. Any
                        // other error reboots the board and returns AlreadyUpToDate.
                        uploader.currentChecksum(fw);
                    }
                    catch (System.IO.IOException ex)
                    {
                        LogHelper.MainLog.Error(ex);
                        uploader.close();
                        return FirmwareUpdateResult.ConnectionBroken;
                    }
                    catch
                    {
                        uploader.__reboot();
                        uploader.close();
                        return FirmwareUpdateResult.AlreadyUpToDate;
                    }

                    try
                    {
                        // Upload errors are reported at 90 percent with the exception and return
                        // UpdateCancel. The finally block closes the port on both paths.
                        uploader.upload(fw);
                    }
                    catch (Exception ex)
                    {
                        UpdateProgress(90, FirmwareUpdateStateFlag.ExceptionOccured, ex);
                        return FirmwareUpdateResult.UpdateCancel;
                    }
                    finally
                    {
                        uploader.close();
                    }
                    UpdateProgress(100, FirmwareUpdateStateFlag.Succeeded);
                    return FirmwareUpdateResult.WritedDone;
                }
            }
            // Reached only when no port identified before the deadline.
            UpdateProgress(8, FirmwareUpdateStateFlag.NoDataReturned);
            return FirmwareUpdateResult.UpdateCancel;
        }
        private void UpdateProgress(int percent, FirmwareUpdateStateFlag status, Exception ex = null)
        {
            UpdateProgressChanged?.Invoke(this, new FirmwareUpdateProgressEventArgs { Percent = percent, Flag = status, Exception = ex });
        }
        /// <summary>
        /// (异步)写入起飞航点任务
        /// </summary>
        /// <returns></returns>
        private async Task<MissionReadWriteResult> WriteTakeOffWaypointsAsync(ICopter copter)
        {
            // Writes a fixed two-item mission built by the Mission factory methods: an initialize
            // mission, then a takeoff mission.
            return await copter.WriteMissionListAsync(new IMission[]
            {
                Mission.CreateInitializeMission(),
                Mission.CreateTakeOffMission()
            }).ConfigureAwait(false);
        }

        private void uploader_ProgressEvent(double completed, string message)
        {
            double num;
            FirmwareUpdateStateFlag status;
            // Maps uploader stages onto overall percent: Erase to 10–20, Program to 20–80, verify
            // to 80–90, any other message to 85. The comparison is case-sensitive. Example:
            // Program at 50 gives 50 * 60 / 100 + 20 = 50, and Erase at 40 gives 14.
            if (message == "Erase")
            {
                num = completed * 10.0 / 100.0 + 10.0;
                status = FirmwareUpdateStateFlag.Erasing;
            }
            else if (message == "Program")
            {
                num = completed * 60.0 / 100.0 + 20.0;
                status = FirmwareUpdateStateFlag.Burning;
            }
            else if (message == "verify")
            {
                num = completed * 10.0 / 100.0 + 80.0;
                status = FirmwareUpdateStateFlag.Verifying;
            }
            else
            {
                num = 85.0;
                status = FirmwareUpdateStateFlag.Verifying;
            }
            UpdateProgress((int)num, status);
        }
    }
}
