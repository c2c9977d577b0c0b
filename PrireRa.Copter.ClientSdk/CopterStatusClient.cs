/*
 * Polls the status service for the state of chosen copters and raises MessageReceived with each
 * parsed batch. GetStatus builds one request, then starts a background loop. On each pass the loop
 * posts the request through Post0, turns the raw JSON into Copter models with JsonParseToCopters,
 * hands them to OnMessageReceived and then waits the interval. StopStatus cancels the shared token
 * source, which ends the wait and the loop. Errors from a single poll are written to the console,
 * and the loop carries on.
 */
using PrireRa.Copter.ClientSdk.DTO.Request;
using PrireRa.Copter.ClientSdk.Extensions;
using PrireRa.Copter.ClientSdk.Model;
using PrireRa.Http.Common.Requests;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.Copter.ClientSdk
{
    /// <summary>
    /// 飞机状态客户端
    /// </summary>
    public class CopterStatusClient
    {
        private readonly HttpClient _client;
        /// <summary>
        /// The loop reads this field on every pass rather than capturing it once. A later GetStatus
        /// call therefore swaps the token that earlier loops also check, and each of them stops at
        /// its next check after StopStatus.
        /// </summary>
        private CancellationTokenSource _cts;
        private readonly HubConnection _connection;

        /// <summary>
        /// 收到飞机状态时调用的委托
        /// </summary>
        public event EventHandler<IEnumerable<Model.Copter>> MessageReceived;

        /// <summary>
        /// 实例化飞机状态客户端
        /// </summary>
        public CopterStatusClient()
        {
            // Only the HttpClient is created here; _cts stays null until GetStatus runs, which
            // StopStatus allows for with its null check.
            _client = new HttpClient();
        }

        /// <summary>
        /// 获取飞机状态
        /// </summary>
        /// <param name="interval">获取频率间隔（至少600毫秒）</param>
        /// <param name="copterUuids">获取状态的飞机id数组</param>
        /// <param name="clientName">软件名称（用于日志，推荐）</param>
        public void GetStatus(int interval, IEnumerable<string> copterUuids, string clientName)
        {
            // A fresh token source is made on each call; StopStatus cancels whichever one is
            // current.
            _cts = new CancellationTokenSource();

            // The same request object is built once and reposted on every poll.
            var request = new PrireRaRequest<GetStatusRequestData>
            {
                ClientName = clientName,
                Data = new GetStatusRequestData { CopterUuids = copterUuids },
            };

            var url = InitializaConfiguration.StatusUrl + "/getstatus";

            // The loop runs on the thread pool and GetStatus returns at once; passing the token to
            // Task.Run only keeps the loop from starting if it is already cancelled.
            Task.Run(async () =>
            {
                while (!_cts.IsCancellationRequested)
                {
                    try
                    {
                        // This blocks on the post inside the loop. An HTTP failure or a
                        // non-success status surfaces here as an exception and is caught below, so
                        // a failed poll is logged and the loop still waits and tries again.
                        var result = _client.Post0(request, url).Result;
                        // A reply without a data.copters array yields false and raises no event,
                        // so subscribers only ever see successful parses.
                        if (JsonParseToCopters(result, out IEnumerable<Model.Copter> list))
                        {
                            OnMessageReceived(list);
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                    try
                    {
                        // Cancelling the token interrupts this wait with TaskCanceledException,
                        // which lets StopStatus end the loop without waiting out the interval;
                        // with an interval of 1000, a stop 200 ms into the wait exits right away.
                        await Task.Delay(interval, _cts.Token);
                    }
                    catch (System.Threading.Tasks.TaskCanceledException)
                    {
                        break;
                    }

                }
            }, _cts.Token);
        }

        /// <summary>
        /// 停止获取飞机状态
        /// </summary>
        public async void StopStatus()
        {
            // The ?. guard is there because StopStatus may be called before any GetStatus.
            _cts?.Cancel();

            var connection = _connection;
            if (connection != null)
            {
                try
                {
                    await connection.StopAsync();
                }
                catch (Exception e)
                {
                    //忽略
                    Console.WriteLine(e);
                }
            }
        }

        /// <summary>
        /// Maps the status JSON to Copter models by hand, copying only the attitude, battery,
        /// connection, control, uuid and position fields; Status and the other model members stay
        /// at their defaults. It returns false only when data.copters is missing or is not an
        /// array, and an empty array gives true with an empty list.
        /// </summary>
        private bool JsonParseToCopters(string json, out IEnumerable<Model.Copter> list)
        {
            var copters = new List<Model.Copter>();
            // SelectToken follows the dotted path, so the reply must look like
            // {"data":{"copters":[...]}}; JObject.Parse throws if the text is not a JSON object.
            var arr = JObject.Parse(json).SelectToken("data.copters") as JArray;
            if (arr == null)
            {
                list = null;
                return false;
            }
            foreach (var item in arr)
            {
                //arr 的每个 item 初始化给 copter
                var copter = new Model.Copter();

                //Attitude
                var attitude = item["attitude"];
                // A missing object or field throws here or in the blocks below, which drops the
                // whole batch rather than just this copter; the polling loop catches and logs the
                // exception.
                var attitudeModel = new Attitude()
                {
                    Heading = attitude["heading"].Value<short>(),
                    Pitch = attitude["pitch"].Value<float>(),
                    Roll = attitude["roll"].Value<float>(),
                    Yaw = attitude["yaw"].Value<float>()
                };
                copter.Attitude = attitudeModel;

                //Battery
                var battery = item["battery"];
                var batteryModel = new Battery()
                {
                    BatteryCurrent = battery["batteryCurrent"].Value<short>(),
                    BatteryRemaining = battery["batteryRemaining"].Value<short>(),
                    BatteryTemperature = battery["batteryTemperature"].Value<short>(),
                    BatteryVoltage = battery["batteryVoltage"].Value<float>(),
                };
                copter.Battery = batteryModel;

                //ConnectionInfo
                var connectionInfo = item["connectionInfo"];
                var connectionInfoModel = new ConnectionInfo()
                {
                    ClientIpAddress = connectionInfo["clientIpAddress"].Value<string>(),
                    ClientPort = connectionInfo["clientPort"].Value<int>(),
                    IsConnected = connectionInfo["isConnected"].Value<bool>()
                };
                copter.ConnectionInfo = connectionInfoModel;

                //ControlInformation
                var controlInformation = item["controlInformation"];
                var controlInformationModel = new ControlInformation()
                {
                    OperationLevel = (OperationLevel)controlInformation["operationLevel"].Value<int>(),
                    UserId = controlInformation["userId"].Value<string>(),
                    UserName = controlInformation["userName"].Value<string>(),
                };
                copter.ControlInformation = controlInformationModel;

                copter.CopterUuid = item["copterUuid"].Value<string>();

                //Position
                var position = item["position"];
                var positionModel = new Position()
                {
                    Altitude = position["altitude"].Value<double>(),
                    Elevation = position["elevation"].Value<double>(),
                    FlightDistance2D = position["flightDistance2D"].Value<ushort>(),
                    Latitude = position["latitude"].Value<double>(),
                    Longitude = position["longitude"].Value<double>(),
                };
                copter.Position = positionModel;

                copters.Add(copter);
            }

            list = copters;
            return true;
        }

        /// <summary>
        /// 发送收到飞机状态事件
        /// </summary>
        protected virtual void OnMessageReceived(IEnumerable<Model.Copter> e)
        {
            try
            {
                // A throwing subscriber is caught and logged so it cannot end the polling loop,
                // but handlers after it in the same multicast list are skipped for that batch.
                MessageReceived?.Invoke(this, e);
            }
            catch (Exception e1)
            {
                Console.WriteLine(e1);
            }
        }
    }
}
