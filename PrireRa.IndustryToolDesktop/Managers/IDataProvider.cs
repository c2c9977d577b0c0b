using PrireRa.CommercialServices.Clients;
using PrireRa.CommercialServices.Models;
using PrireRa.IndustryToolDesktop.Models;
using PrireRa.IndustryToolDesktop.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// 本地数据：航线、收藏点、无人机、机型参数、飞行记录（SQLiteDataBaseProvider）
    /// </summary>
    public interface IDataProvider : IDisposable
    {
        bool Init();

        void Rebuild();

        Task<bool> AssignFlightPlanForCopter(string username, CopterModel copter, WayLine wayLine);

        Task<PagedList<WayLine>> GetWayLineList(string username, int pageIndex, int pageSize, string filterNameChars = null);

        Task<bool> AddWayLine(string username, WayLine wayLine);

        Task<bool> DeleteWayLine(string username, WayLine wayLine);

        Task<bool> UpdateWayLine(string username, WayLine wayLine);

        Task<PagedList<FavoritePoint>> GetFavWayPointList(string username, int pageIndex, int pageSize, string filterNameChars = null);

        Task<bool> AddFavWayPoint(string username, MissionEx subItem);

        Task<bool> DeleteFavWayPoint(string username, MissionEx subItem);

        Task<bool> DeleteFavWaypoints(string username, IEnumerable<MissionEx> subItem);

        Task<bool> UpdateFavWayPoint(string username, MissionEx subItem);

        Task<PagedList<CopterModel>> GetDroneList(string username, int pageIndex, int pageSize, int? groupId = null, string filterNameChars = null);

        Task<CopterModel> FindDrone(string id);

        Task<bool> IsExisted(string id);

        Task<bool> AddDrone(string username, CopterModel copterModel);

        Task<bool> UpdateDrone(string username, CopterModel copterModel);

        Task<bool> DeleteDrone(string username, CopterModel copter);

        Task<PagedList<DroneParmSetting>> GetDroneParmSettingList(string username, int pageIndex, int pageSize, string filterNameChars = null);

        Task<bool> AddDroneParmSetting(string username, DroneParmSetting subItem);

        Task<bool> DeleteDroneParmSetting(string username, DroneParmSetting subItem);

        Task<bool> DeleteDroneParmSettings(string username, IEnumerable<DroneParmSetting> subItem);

        Task<bool> UpdateDroneParmSetting(string username, DroneParmSetting subItem);

        Task<IPagedList<Record>> GetRecordList(string username, int pageIndex, int pageSize, FlightMode? mode = null, DateTimeOffset? beginDatetime = null, DateTimeOffset? endDatetime = null);

        Task<bool> AddRecord(string username, Record record);
    }
}
