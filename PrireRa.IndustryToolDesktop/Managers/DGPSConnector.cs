/*
 * Opens a UBloxM8P on the given port, then runs a background loop that gathers RTCM message chunks
 * into bursts. A burst ends when at least one chunk has been read and no new message appears
 * within a 50 ms wait. Its last six chunks are joined into one array and raised through
 * GotDGPSData. LostDGPSData fires when more than 5 seconds pass without messages, or when the loop
 * throws while not stopped. StopDGPS ends the loop and closes the device.
 */
using PrireRa.GPS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Managers
{
    internal class DGPSConnector
    {
        private UBloxM8P _dgps;
        private CancellationTokenSource _ctsForDGPS;
        public event EventHandler<DGPSDataEventArgs> GotDGPSData;
        public event EventHandler LostDGPSData;
        public async Task<bool> StartDGPSSyncAsync(string portName)
        {
            // Stays true unless the UBloxM8P constructor throws; it is read only after the
            // construction task has finished.
            bool flag = true;
            await Task.Run(() =>
            {
                try
                {
                    // 如果启动失败，很可能是GPS天线被拔掉了
                    _dgps = new UBloxM8P(portName);
                }
                catch
                {
                    flag = false;
                }
            });
            if (!flag) return false;

            _ctsForDGPS = new CancellationTokenSource();
            // Not awaited, so the method returns true at once while this loop runs until
            // _ctsForDGPS is cancelled.
            Task.Run(async () =>
            {
                // Reset whenever data arrives, a burst is raised or a loss is reported, so the
                // 5-second check measures silence since the last of these.
                var lastTime = DateTime.Now;
                try
                {
                    List<byte[]> recDataArray = new List<byte[]>();
                    while (!_ctsForDGPS.IsCancellationRequested)
                    {
                        // Each pass of the outer loop collects one burst from scratch.
                        recDataArray.Clear();
                        while (!_ctsForDGPS.IsCancellationRequested)
                        {
                            if (_dgps.HasRTCMMessages)
                            {
                                lastTime = DateTime.Now;
                                var bytes = _dgps.GetRTCMMessages();
                                recDataArray.Add(bytes);
                            }
                            else
                            {
                                // On StopDGPS this delay throws TaskCanceledException, which the
                                // empty catch below swallows, so stopping raises no event.
                                await Task.Delay(50, _ctsForDGPS.Token);
                                if (!_dgps.HasRTCMMessages)
                                {
                                    if (recDataArray.Count > 0)
                                    {
                                        lastTime = DateTime.Now;
                                        // With 9 chunks, Skip(3) keeps chunks 4 to 9 in arrival
                                        // order; with 4 chunks, Skip(0) keeps all of them.
                                        var recData = recDataArray.Skip(recDataArray.Count > 6 ? recDataArray.Count - 6 : 0).SelectMany(bytes => bytes).ToArray();
                                        GotDGPSData?.Invoke(this, new DGPSDataEventArgs() { Data = recData });
                                        // Leaves the inner loop so the outer loop clears the list
                                        // for the next burst.
                                        break;
                                    }
                                }
                            }

                            // Because lastTime is reset after reporting, continued silence reports
                            // a loss again only after another 5 seconds.
                            if ((DateTime.Now - lastTime).TotalSeconds > 5)
                            {
                                lastTime = DateTime.Now;
                                LostDGPSData?.Invoke(this, EventArgs.Empty);
                            }
                        }
                    }
                    recDataArray = null;
                }
                catch (TaskCanceledException)
                {
                }
                catch (Exception)
                {
                    // An exception thrown after StopDGPS has cancelled, for example by the closed
                    // device, is not reported as lost data.
                    if (!_ctsForDGPS.IsCancellationRequested)
                    {
                        LostDGPSData?.Invoke(this, EventArgs.Empty);
                    }
                }
            });
            return true;
        }

        public void StopDGPS()
        {
            // Cancelling before closing lets the loop see the cancellation, so failures caused by
            // the close are not reported as loss.
            _ctsForDGPS?.Cancel();
            _dgps?.Close();
        }


    }

    /// <summary>
    /// Data holds the concatenated bytes of up to six RTCM chunks from one burst.
    /// </summary>
    public class DGPSDataEventArgs : EventArgs
    {
        public byte[] Data { get; set; }
    }
}
