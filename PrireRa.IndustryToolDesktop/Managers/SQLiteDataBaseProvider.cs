/*
 * Persists the desktop app's UI models in a local SQLite store through an IClient, and rebuilds
 * those models when reading back. The models are flight-plan way lines, favourite waypoints,
 * copters, drone parameter presets and flight records. Each model wraps an EFEntity. Writes copy
 * the edited model fields onto that entity and hand it to the client. List reads wrap every
 * returned entity in a new model and repackage the client's page counts into a PagedList. Copter
 * connection details live in a single pipe-separated ConnectParam string. ParseConnectParamString
 * reads that string into a CopterModel, and ConstructConnectParamString writes it back.
 */
using PrireRa.CommercialServices.Clients;
using PrireRa.CommercialServices.Clients.Interfaces;
using PrireRa.CommercialServices.Models;
using PrireRa.Communication;
using PrireRa.Copters;
using PrireRa.Http.Common;
using PrireRa.IndustryToolDesktop.Helpers;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Managers
{
    using Copter = PrireRa.CommercialServices.Models.Copter;
    using FlightMode = PrireRa.CommercialServices.Models.FlightMode;
    internal class SQLiteDataBaseProvider : IDataProvider
    {
        /// <summary>
        /// Captured from the constructing thread and handed to every CopterModel built by
        /// ConvertCopterToCopterModel; it is null if the provider is created on a thread with no
        /// synchronization context.
        /// </summary>
        private readonly SynchronizationContext _uiContext;
        /// <summary>
        /// A single client instance is created per provider and used by every read and write below.
        /// </summary>
        private readonly IClient _client;

        public SQLiteDataBaseProvider()
        {
            _client = new SQLiteClient();
            _uiContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Always reports true once the client has initialised; any exception thrown by
        /// _client.Init propagates to the caller instead of turning into false.
        /// </summary>
        public bool Init()
        {
            _client.Init();
            return true;
        }

        public void Dispose()
        {
        }

        public void Rebuild()
        {
            _client.Rebuild();
        }

        //====================== Flight Plan ======================== 
        public async Task<bool> AssignFlightPlanForCopter(string username, CopterModel copter, WayLine wayLine)
        {
            // The copter stores only the plan's Id, so the plan entity should already have been
            // saved and carry its key before it is bound here.
            copter.EFEntity.BindedFlightPlanId = wayLine.EFEntity.Id;
            await _client.UpdateCopterAsync(copter.EFEntity);
            return true;
        }

        public async Task<PagedList<WayLine>> GetWayLineList(string username, int pageIndex, int pageSize, string filterNameChars = null)
        {
            // The client is passed the caller's page index plus one, while the returned PagedList
            // keeps the caller's index. So page 0 here is requested as page 1 from the client.
            var freeFlightPlans = await _client.GetFlightPlansAsync(pageIndex + 1, pageSize, filterNameChars: filterNameChars);
            var wayLineItems = new List<WayLine>();
            foreach (var freeFlightPlan in freeFlightPlans)
            {
                WayLine wayLineItem = new WayLine(freeFlightPlan)
                {
                    Name = freeFlightPlan.Name,
                    EFEntity = freeFlightPlan,
                };
                // Runs after the object initializer has set EFEntity, so the helper sees the
                // stored flight plan attached to the new WayLine.
                WayLineHelper.RefreshMissionsByEfEty(wayLineItem);
                wayLineItems.Add(wayLineItem);
            }

            var wayLines = new PagedList<WayLine>(wayLineItems, pageIndex, pageSize, freeFlightPlans.PageCount, freeFlightPlans.TotalItemCount);
            return wayLines;
        }

        public async Task<bool> AddWayLine(string username, WayLine wayLine)
        {
            var flightPlan = wayLine.EFEntity;
            flightPlan.Name = wayLine.Name;
            // Creation and last-update times get the same local timestamp, because the chained
            // assignment evaluates DateTime.Now once.
            flightPlan.CreationDateTime = flightPlan.LastUpdateDateTime = DateTime.Now;
            WayLineHelper.RefreshInnerFlightPlan(wayLine); // 路线下修改了航点,需更新内容
            await _client.AddFlightPlanAsync(flightPlan);
            return true;
        }

        public async Task<bool> DeleteWayLine(string username, WayLine wayLine)
        {
            await _client.DeleteFlightPlanAsync(wayLine.EFEntity);
            return true;
        }

        public async Task<bool> UpdateWayLine(string username, WayLine wayLine)
        {
            wayLine.EFEntity.Name = wayLine.Name;
            WayLineHelper.RefreshInnerFlightPlan(wayLine); // 路线下修改了航点,需更新内容
            await _client.UpdateFlightPlanAsync(wayLine.EFEntity);
            return true;
        }

        public async Task<PagedList<FavoritePoint>> GetFavWayPointList(string username, int pageIndex, int pageSize, string filterNameChars = null)
        {

            // Uses the same plus-one page offset as GetWayLineList.
            var wayPoints = await _client.GetWaypointsAsync(pageIndex + 1, pageSize, filterNameChars: filterNameChars);
            var favoritePoints = new List<FavoritePoint>();
            foreach (var wayPoint in wayPoints)
            {
                // Every loaded point is given the TakePhoto action and the Waypoint command
                // regardless of what was stored. Only name and coordinates come from the entity.
                favoritePoints.Add(
                    new FavoritePoint(wayPoint)
                    {
                        Name = wayPoint.Name,
                        ActionType = FlightActionType.TakePhoto,
                        Latitude = wayPoint.Latitude,
                        Longitude = wayPoint.Longitude,
                        Altitude = wayPoint.Altitude,
                        Command = FlightCommand.Waypoint
                    }
                );
            }
            return new PagedList<FavoritePoint>(favoritePoints, pageIndex, pageSize, wayPoints.PageCount, wayPoints.TotalItemCount);
        }

        public async Task<bool> AddFavWayPoint(string username, MissionEx subItem)
        {
            var wayPoint = subItem.EFEntity;
            wayPoint.Name = subItem.Name;
            wayPoint.Latitude = subItem.Latitude;
            wayPoint.Longitude = subItem.Longitude;
            // Marks the waypoint as a favourite. UpdateFavWayPoint leaves Options untouched, so
            // the flag set here is kept on later edits.
            wayPoint.Options = WaypointOptions.Favorite;
            wayPoint.Altitude = subItem.Altitude;
            // Creation and update times share one DateTime.Now reading.
            wayPoint.CreationDateTime = wayPoint.UpdateDateTime = DateTime.Now;
            await _client.AddWaypointAsync(wayPoint);
            return true;
        }

        public async Task<bool> DeleteFavWayPoint(string username, MissionEx subItem)
        {
            await _client.DeleteWaypointAsync(subItem.EFEntity);
            return true;
        }

        public async Task<bool> DeleteFavWaypoints(string username, IEnumerable<MissionEx> subItem)
        {
            // The entity sequence is produced lazily by Select and is enumerated by the client's
            // bulk-delete overload, not here.
            await _client.DeleteWaypointAsync(subItem.Select(x => x.EFEntity));
            return true;
        }

        public async Task<bool> UpdateFavWayPoint(string username, MissionEx subItem)
        {
            subItem.EFEntity.Name = subItem.Name;
            subItem.EFEntity.Altitude = subItem.Altitude;
            subItem.EFEntity.Longitude = subItem.Longitude;
            subItem.EFEntity.Latitude = subItem.Latitude;
            subItem.EFEntity.UpdateDateTime = DateTime.Now;
            await _client.UpdateWaypointAsync(subItem.EFEntity);
            return true;
        }

        //======================== 机架 ========================
        public async Task<PagedList<CopterModel>> GetDroneList(string username, int pageIndex, int pageSize, int? groupId = null, string filterNameChars = null)
        {
            // groupId is not forwarded, so only the name filter and paging reach the client.
            var freeCopters = await _client.GetCoptersAsync(pageIndex + 1, pageSize, filterNameChars: filterNameChars);
            var copters = new List<CopterModel>();
            foreach (var freeCopter in freeCopters)
            {
                // Entities that cannot be turned into a model, such as a serial or network copter
                // with an empty connection string, come back null. They are skipped, so a page can
                // hold fewer items than pageSize while the counts still reflect the client's
                // totals.
                CopterModel copterModel = ConvertCopterToCopterModel(freeCopter);
                if (copterModel != null)
                {
                    copters.Add(copterModel);
                }
            }
            return new PagedList<CopterModel>(copters, pageIndex, pageSize, freeCopters.PageCount, freeCopters.TotalItemCount);
        }

        public async Task<CopterModel> FindDrone(string id)
        {
            // Returns null both when the client finds no copter and when conversion rejects the
            // one it finds.
            Copter freeCopter = await _client.FindCopterAsync(id);
            if (freeCopter != null)
            {
                return ConvertCopterToCopterModel(freeCopter);
            }
            return null;
        }

        public async Task<bool> IsExisted(string id)
        {
            return await _client.IsExisted(id);
        }

        public async Task<bool> AddDrone(string username, CopterModel copterModel)
        {
            var copter = copterModel.EFEntity;
            copter.Name = copterModel.Name;
            copter.UnionId = copterModel.CopterId;
            // The connection kind is chosen by runtime type. A FakeCopter is checked first; any
            // other Copter is cast to ICopterCommunication, and that cast throws if the copter
            // does not implement it. If the connection matches none of the three types, the entity
            // keeps the ConnectType it already had.
            if (copterModel.Copter is FakeCopter)
            {
                copter.ConnectType = ConnectType.Fake;
            }
            else if (((ICopterCommunication)copterModel.Copter).Connection is SerialPortConnection)
            {
                copter.ConnectType = ConnectType.SerialPort;
            }
            else if (((ICopterCommunication)copterModel.Copter).Connection is UdpConnectionBase)
            {
                copter.ConnectType = ConnectType.Socket;
            }
            else if (((ICopterCommunication)copterModel.Copter).Connection is TcpConnection)
            {
                copter.ConnectType = ConnectType.Tcp;
            }
            // Rebuilds the whole pipe-separated string from the model, so uploader credentials,
            // requested copter id and adaptation type are saved together with the connection
            // target.
            copter.ConnectParam = ConstructConnectParamString(copterModel);
            await _client.AddCopterAsync(copter);
            return true;
        }

        public async Task<bool> UpdateDrone(string username, CopterModel copterModel)
        {
            var copter = copterModel.EFEntity;
            copter.Name = copterModel.Name;
            copter.UnionId = copterModel.CopterId;
            // Stream URL is written here from ImageURL; ConvertCopterToCopterModel maps it back
            // the same way.
            copter.StreamUrl = copterModel.ImageURL;
            copter.ConnectParam = ConstructConnectParamString(copterModel);
            await _client.UpdateCopterAsync(copterModel.EFEntity);
            return true;
        }

        public async Task<bool> DeleteDrone(string username, CopterModel copter)
        {
            await _client.DeleteCopterAsync(copter.EFEntity);
            return true;
        }

        /// <summary>
        /// Builds a live CopterModel from a stored entity. It first parses the combined
        /// ConnectParam so the model's own ConnectParam holds only the first segment. It then
        /// creates a copter object matching ConnectType and finally applies UI settings and a theme
        /// colour.
        /// </summary>
        private CopterModel ConvertCopterToCopterModel(Copter copter)
        {
            var copterModel = new CopterModel(_uiContext, copter)
            {
                Name = copter.Name,
                CopterId = copter.UnionId,
                ImageURL = copter.StreamUrl,
                MissionQueueManager = new MissionQueueManager()
            };
            // Must run before the switch, because the cases below read copterModel.ConnectParam,
            // which is only set by this parse.
            ParseConnectParamString(copterModel);
            IConnection connection = null;
            // ConnectType values without a case here leave copterModel.Copter as the constructor
            // set it and still return the model.
            switch (copter.ConnectType)
            {
                case ConnectType.Fake:
                    copterModel.Copter = new FakeCopter2(15, 2, null);
                    break;
                case ConnectType.SerialPort:
                    // A serial or network copter with no connection target cannot be opened, so
                    // null is returned and callers drop it.
                    if (string.IsNullOrEmpty(copterModel.ConnectParam))
                        return null;
                    // The baud rate is fixed at 115200; the first segment only names the port.
                    connection = new SerialPortConnection(copterModel.ConnectParam, 115200);
                    copterModel.Copter = new EHCopter2(connection, true, true);
                    break;
                case ConnectType.Socket:
                case ConnectType.Tcp:
                    if (string.IsNullOrEmpty(copterModel.ConnectParam))
                        return null;
                    try
                    {
                        // Expects "host:port", so "myhost:5760" gives host "myhost" and port 5760.
                        // A text with no colon makes strArray[1] throw, which the catch logs,
                        // leaving Copter unassigned. A non-numeric port parses to 0 because the
                        // TryParse result is ignored.
                        var strArray = copterModel.ConnectParam.Split(':');
                        var host = strArray[0];
                        int.TryParse(strArray[1], out var port);
                        if (copter.ConnectType == ConnectType.Socket)
                        {
                            connection = new UdpConnection(host, port);
                        }
                        else
                        {
                            connection = new TcpConnection(host, port);
                        }
                        copterModel.Copter = new EHCopter2(connection, true, true);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.MainLog.Error(ex);
                    }
                    break;
            }
            var settingVM = SimpleIoc.Default.GetInstance<SoftwareSettingViewModel>();
            // The stored settings are compared with the literal "Y"; any other value, including
            // null, turns the auto-centre behaviour off.
            copterModel.ImageViewModel.IsPTZYawSliderAutoResetToMiddle = settingVM.EnabledPTZYawAutoMiddle == "Y";
            copterModel.ImageViewModel.IsPTZPitchSliderAutoResetToMiddle = settingVM.EnabledPTZPitchAutoMiddle == "Y";
            var themeSource = SimpleIoc.Default.GetInstance<CopterThemeColorSource>();
            // Each converted copter takes the next colour, so colours depend on the order in which
            // copters are converted. If the theme source resolves to null, CopterColor is set to
            // null.
            copterModel.CopterColor = themeSource?.GetNext();

            return copterModel;
        }

        /// <summary>
        /// Reads the layout "target|regId,flightId|userId,pwd|requestedCopterId|adaptation". For
        /// example, "COM3|R1,F1|u,p|C9|2" gives ConnectParam "COM3", DroneRegId "R1", FlightId
        /// "F1", UserID "u", Pwd "p", RequestCopterID "C9" and Adaptation 2. Missing trailing
        /// segments simply leave those model values as they were.
        /// </summary>
        private void ParseConnectParamString(CopterModel copterModel)
        {
            var connectParams = copterModel.EFEntity?.ConnectParam?.Split('|');
            // A null entity or null stored string yields a null ConnectParam; an empty stored
            // string yields an empty one.
            copterModel.ConnectParam = connectParams?.FirstOrDefault();

            // The report segment is applied only when the uploader exists and the segment has at
            // least two comma-separated parts. Extra parts are ignored.
            if (connectParams != null && connectParams.Count() >= 2 && copterModel.UCloudReportUploader != null)
            {
                var reportInfo = connectParams[1].Split(',');
                if (reportInfo.Length >= 2)
                {
                    copterModel.UCloudReportUploader.DroneRegId = reportInfo[0];
                    copterModel.UCloudReportUploader.FlightId = reportInfo[1];
                }
            }

            if (connectParams != null && connectParams.Count() >= 3 && copterModel.PrireRaServerReportUploader != null)
            {
                var mqttInfo = connectParams[2].Split(',');
                if (mqttInfo.Length >= 2)
                {
                    copterModel.PrireRaServerReportUploader.UserID = mqttInfo[0];
                    copterModel.PrireRaServerReportUploader.Pwd = mqttInfo[1];
                }
            }

            if (connectParams != null && connectParams.Count() >= 4)
            {
                copterModel.RequestCopterID = connectParams[3];
            }

            if (connectParams != null && connectParams.Count() >= 5)
            {
                // A non-numeric or empty fifth segment leaves Adaptation unchanged instead of
                // throwing.
                if (int.TryParse(connectParams[4] ?? string.Empty, out int adaptationType))
                {
                    copterModel.Adaptation = (AdaptationType)adaptationType;
                }
            }
        }

        /// <summary>
        /// Inverse of ParseConnectParamString. It starts from the entity's current segments so that
        /// any segments after the fifth are preserved. Slot 0 is then replaced by the model's
        /// target, and slots 1 to 4 are overwritten or appended in order. With stored "COM3|R1,F1",
        /// target "COM4", null report ids, credentials "u"/"p", no requested id and adaptation 0,
        /// the result is "COM4|,|u,p||0".
        /// </summary>
        private string ConstructConnectParamString(CopterModel copterModel)
        {
            // When there is no stored string, the list starts with the model's target alone, so
            // the appends below fill slots 1 to 4 in sequence.
            var prefixInfo = copterModel.EFEntity?.ConnectParam?.Split('|').ToList() ?? new List<string> { copterModel.ConnectParam };
            prefixInfo[0] = copterModel.ConnectParam;

            var uCloudInfo = copterModel.UCloudReportUploader;
            // Null ids become empty strings, so the segment always contains its comma even when
            // both are missing.
            string tempInfo = $"{uCloudInfo.DroneRegId ?? string.Empty},{uCloudInfo.FlightId ?? string.Empty}";
            if (prefixInfo.Count >= 2)
            {
                prefixInfo[1] = tempInfo;
            }
            else
            {
                prefixInfo.Add(tempInfo);
            }

            var mqttInfo = copterModel.PrireRaServerReportUploader;
            tempInfo = $"{mqttInfo.UserID ?? string.Empty},{mqttInfo.Pwd ?? string.Empty}";
            if (prefixInfo.Count >= 3)
            {
                prefixInfo[2] = tempInfo;
            }
            else
            {
                prefixInfo.Add(tempInfo);
            }

            tempInfo = copterModel.RequestCopterID ?? string.Empty;
            if (prefixInfo.Count >= 4)
            {
                prefixInfo[3] = tempInfo;
            }
            else
            {
                prefixInfo.Add(tempInfo);
            }

            // The enum is stored as its integer value, which ParseConnectParamString casts back.
            var adaptationType = ((int)copterModel.Adaptation).ToString();
            if (prefixInfo.Count >= 5)
            {
                prefixInfo[4] = adaptationType;
            }
            else
            {
                prefixInfo.Add(adaptationType);
            }

            StringBuilder sb = new StringBuilder();
            // Produces the same text as joining the segments with "|": no separator before the
            // first one, one before each later one.
            for (int index = 0; index < prefixInfo.Count; index++)
            {
                sb.AppendFormat("{0}{1}", (index == 0) ? string.Empty : "|", prefixInfo[index]);
            }

            return sb.ToString();
        }

        //======================== 机型 ========================
        public async Task<PagedList<DroneParmSetting>> GetDroneParmSettingList(string username, int pageIndex, int pageSize, string filterNameChars = null)
        {
            // Uses the same plus-one page offset as the other list methods.
            var droneParmSettings = await _client.GetDroneParmSettingsAsync(pageIndex + 1, pageSize, filterNameChars: filterNameChars);
            var droneParms = new List<DroneParmSetting>();
            foreach (var droneParmSetting in droneParmSettings)
            {
                droneParms.Add(
                    new DroneParmSetting(droneParmSetting)
                    {
                        Name = droneParmSetting.Name,
                        Description = droneParmSetting.Description,
                        TakeOffHeight = droneParmSetting.TakeOffHeight,
                        ReturnHeight = droneParmSetting.ReturnHeight,
                        HorizontalCruiseSpeed = droneParmSetting.HorizontalCruiseSpeed,
                        MaxMicroControlFlySpeed = droneParmSetting.MaxMicroControlFlySpeed,
                        LedStatus = droneParmSetting.LedStatus,
                        LowBatteryReturn = droneParmSetting.LowBatteryReturn,
                        DisConnectReturn = droneParmSetting.DisConnectReturn,
                        AutoVideo = droneParmSetting.AutoVideo,
                        CanModify = true
                    }
                );
            }
            return new PagedList<DroneParmSetting>(droneParms, pageIndex, pageSize, droneParmSettings.PageCount, droneParmSettings.TotalItemCount);
        }

        public async Task<bool> AddDroneParmSetting(string username, DroneParmSetting subItem)
        {
            var droneParm = subItem.EFEntity;
            droneParm.Name = subItem.Name;
            droneParm.Description = subItem.Description;
            droneParm.TakeOffHeight = subItem.TakeOffHeight;
            droneParm.ReturnHeight = subItem.ReturnHeight;
            droneParm.HorizontalCruiseSpeed = subItem.HorizontalCruiseSpeed;
            droneParm.MaxMicroControlFlySpeed = subItem.MaxMicroControlFlySpeed;
            droneParm.LedStatus = subItem.LedStatus;
            droneParm.LowBatteryReturn = subItem.LowBatteryReturn;
            droneParm.DisConnectReturn = subItem.DisConnectReturn;
            droneParm.AutoVideo = subItem.AutoVideo;
            await _client.AddDroneParmSettingAsync(droneParm);
            return true;
        }

        public async Task<bool> DeleteDroneParmSetting(string username, DroneParmSetting subItem)
        {
            await _client.DeleteDroneParmSettingAsync(subItem.EFEntity);
            return true;
        }

        public async Task<bool> DeleteDroneParmSettings(string username, IEnumerable<DroneParmSetting> subItem)
        {
            await _client.DeleteDroneParmSettingAsync(subItem.Select(x => x.EFEntity));
            return true;
        }

        public async Task<bool> UpdateDroneParmSetting(string username, DroneParmSetting subItem)
        {
            subItem.EFEntity.Name = subItem.Name;
            subItem.EFEntity.Description = subItem.Description;
            subItem.EFEntity.TakeOffHeight = subItem.TakeOffHeight;
            subItem.EFEntity.ReturnHeight = subItem.ReturnHeight;
            subItem.EFEntity.HorizontalCruiseSpeed = subItem.HorizontalCruiseSpeed;
            subItem.EFEntity.MaxMicroControlFlySpeed = subItem.MaxMicroControlFlySpeed;
            subItem.EFEntity.LedStatus = subItem.LedStatus;
            subItem.EFEntity.LowBatteryReturn = subItem.LowBatteryReturn;
            subItem.EFEntity.DisConnectReturn = subItem.DisConnectReturn;
            subItem.EFEntity.AutoVideo = subItem.AutoVideo;
            await _client.UpdateDroneParmSettingAsync(subItem.EFEntity);
            return true;
        }

        //====================== 历史记录 ========================
        public async Task<IPagedList<Record>> GetRecordList(string username, int pageIndex, int pageSize, FlightMode? mode = null, DateTimeOffset? beginDatetime = null, DateTimeOffset? endDatetime = null)
        {
            // The page index is handed to the client as given, without the plus-one offset used by
            // the other list methods, and the client's paged result is returned directly.
            return await _client.GetRecordsAsync(pageIndex, pageSize, mode, beginDatetime, endDatetime);
        }

        public async Task<bool> AddRecord(string username, PrireRa.CommercialServices.Models.Record record)
        {
            // The record entity is saved as passed in, with no fields filled in or timestamps set
            // here.
            await _client.AddRecordAsync(record);
            return true;
        }
    }
}
