using PrireRa.CommercialServices.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrireRa.CommercialServices.Clients.Interfaces
{
    using Copter = PrireRa.CommercialServices.Models.Copter;

    /// <summary>
    /// 本地数据访问：无人机、航线、收藏点、机型参数、飞行记录
    /// </summary>
    public interface IClient
    {
        void Init();

        void Rebuild();

        Task AddCopterAsync(Copter copter);

        Task UpdateCopterAsync(Copter copter);

        Task DeleteCopterAsync(Copter copter);

        Task<Copter> FindCopterAsync(string id);

        Task<bool> IsExisted(string id);

        Task<IPagedList<Copter>> GetCoptersAsync(int pageNumber = 1, int pageSize = 10, int? groupId = null, string filterNameChars = null);

        Task AddFlightPlanAsync(FlightPlan flightPlan);

        Task UpdateFlightPlanAsync(FlightPlan flightPlan);

        Task DeleteFlightPlanAsync(int id);

        Task DeleteFlightPlanAsync(FlightPlan flightPlan);

        Task DeleteFlightPlanAsync(IEnumerable<FlightPlan> flightPlans);

        Task<IPagedList<FlightPlan>> GetFlightPlansAsync(int pageNumber = 1, int pageSize = 10, int? groupId = null, string filterNameChars = null);

        Task AddWaypointAsync(Waypoint waypoint);

        Task UpdateWaypointAsync(Waypoint waypoint);

        Task DeleteWaypointAsync(int id);

        Task DeleteWaypointAsync(Waypoint waypoint);

        Task DeleteWaypointAsync(IEnumerable<Waypoint> waypoints);

        Task<IPagedList<Waypoint>> GetWaypointsAsync(int pageNumber = 1, int pageSize = 10, int? groupId = null, string filterNameChars = null);

        Task AddDroneParmSettingAsync(DroneParm droneparm);

        Task UpdateDroneParmSettingAsync(DroneParm droneparm);

        Task DeleteDroneParmSettingAsync(int id);

        Task DeleteDroneParmSettingAsync(DroneParm droneparm);

        Task DeleteDroneParmSettingAsync(IEnumerable<DroneParm> droneparms);

        Task<IPagedList<DroneParm>> GetDroneParmSettingsAsync(int pageNumber = 1, int pageSize = 10, int? groupId = null, string filterNameChars = null);

        Task AddRecordAsync(Record record);

        Task<IPagedList<Record>> GetRecordsAsync(int pageNumber = 1, int pageSize = 10, FlightMode? mode = null, DateTimeOffset? beginDatetime = null, DateTimeOffset? endDatetime = null);
    }
}
