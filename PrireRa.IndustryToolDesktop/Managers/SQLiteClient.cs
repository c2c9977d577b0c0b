/*
 * Stores copters, flight plans, waypoints, drone parameter settings and flight records through one
 * Entity Framework Core context, implementing IClient. Most add, update and delete methods change
 * what the context tracks and then call SaveChangesAsync at once. AddRecordAsync instead buffers
 * records and saves only on every eleventh call. The Get...Async methods fetch one page with
 * Skip/Take over an optionally filtered query and pair it with a separate count of all matching
 * rows. Because every method shares the context, any save also writes other pending changes, and
 * Rebuild swaps in a fresh context.
 */
using PrireRa.CommercialServices.Clients;
using PrireRa.CommercialServices.Clients.Interfaces;
using PrireRa.CommercialServices.Models;
using PrireRa.CommericalServices.SQLiteDataAccess.EntityFramework;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Managers
{
    using Copter = PrireRa.CommercialServices.Models.Copter;
    internal partial class SQLiteClient: IClient
    {
        /// <summary>
        /// The single context behind every method, so a SaveChangesAsync from any of them also
        /// writes changes still pending from others, such as buffered records. DbContext does not
        /// support overlapping operations, so calls into one client instance have to run one at a
        /// time.
        /// </summary>
        ApplicationDbContext _dbContext;

        /// <summary>
        /// 记录飞行记录的记数器
        /// </summary>
        int _count = 0;
        public SQLiteClient()
        {
            // The context is created here and replaced only by Rebuild.
            _dbContext = new ApplicationDbContext();
        }

        public async Task AddCopterAsync(Copter copter)
        {
            // Add marks the copter, and any new entities it references, as Added; nothing reaches
            // the database until the save that follows.
            _dbContext.Copter.Add(copter);
            await _dbContext.SaveChangesAsync();
        }

        public async Task AddFlightPlanAsync(FlightPlan flightPlan)
        {
            _dbContext.FlightPlan.Add(flightPlan);
            await _dbContext.SaveChangesAsync();
        }

        public async Task AddWaypointAsync(Waypoint waypoint)
        {
            _dbContext.Waypoint.Add(waypoint);
            await _dbContext.SaveChangesAsync();
        }

        public async Task DeleteCopterAsync(Copter copter)
        {
            // Looks the copter up by Id rather than removing the passed instance, so Remove gets
            // the instance the context tracks; if no copter has that Id, cc is null when it
            // reaches Remove.
            var cc = _dbContext.Copter.FirstOrDefault(c => c.Id == copter.Id);
            _dbContext.Copter.Remove(cc);
            await _dbContext.SaveChangesAsync();
        }

        public async Task DeleteFlightPlanAsync(int id)
        {
            await Task.CompletedTask;
        }

        public async Task DeleteFlightPlanAsync(FlightPlan flightPlan)
        {
            // Finds the stored plan by Id; when none matches, nothing is removed and no save runs,
            // so deleting an absent plan returns quietly.
            var temp = await _dbContext.Set<FlightPlan>().FirstOrDefaultAsync(x => x.Id == flightPlan.Id);
            if (temp != null)
            {
                _dbContext.FlightPlan.Remove(temp);
                await _dbContext.SaveChangesAsync();
            }
        }

        public async Task DeleteFlightPlanAsync(IEnumerable<FlightPlan> flightPlans)
        {
            foreach(var p in flightPlans)
            {
                // Attach starts tracking a detached plan as Unchanged before it is marked Deleted;
                // Attach throws if the context already tracks a different instance with the same
                // key.
                if(_dbContext.Entry(p).State == EntityState.Detached)
                {
                    _dbContext.FlightPlan.Attach(p);
                }
            }
            // RemoveRange marks every plan Deleted and the single save removes them together.
            _dbContext.FlightPlan.RemoveRange(flightPlans);
            await _dbContext.SaveChangesAsync();
        }

        public async Task DeleteWaypointAsync(int id)
        {
            await Task.CompletedTask;
        }

        public async Task DeleteWaypointAsync(Waypoint waypoint)
        {
            // Same attach-then-remove pattern as for plans: the row is deleted by the waypoint's
            // key, whatever its other property values hold.
            if(_dbContext.Entry(waypoint).State == EntityState.Detached)
            {
                _dbContext.Waypoint.Attach(waypoint);
            }
            _dbContext.Waypoint.Remove(waypoint);
            await _dbContext.SaveChangesAsync();
        }

        public async Task DeleteWaypointAsync(IEnumerable<Waypoint> waypoints)
        {
            foreach(var p in waypoints)
            {
                if (_dbContext.Entry(p).State == EntityState.Detached)
                {
                    _dbContext.Waypoint.Attach(p);
                }
            }
            _dbContext.Waypoint.RemoveRange(waypoints);
            await _dbContext.SaveChangesAsync();
        }

        public async Task<Copter> FindCopterAsync(string id)
        {
            // Matches on UnionId, not Id, and returns null when no copter has that UnionId; the
            // query runs synchronously even though the method returns a Task.
            return _dbContext.Copter.FirstOrDefault(c => c.UnionId == id);
        }

        public async Task<IPagedList<Copter>> GetCoptersAsync(int pageNumber = 1, int pageSize = 10, int? groupId = null, string keywords = null)
        {
            IQueryable<Copter> temp;
            // Both branches of the groupId check build the same query, so groupId changes no
            // result; only keywords chooses between a Name.Contains filter and the full set.
            if (groupId != null && groupId != 0)
            {
                if (!string.IsNullOrEmpty(keywords))
                {
                    // Paging skips (pageNumber - 1) * pageSize rows: pageNumber 3 with pageSize 10
                    // skips 20 and takes rows 21 to 30.
                    temp = _dbContext.Copter.Where(c => c.Name.Contains(keywords)).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
                else
                {
                    temp = _dbContext.Copter.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(keywords))
                {
                    temp = _dbContext.Copter.Where(c => c.Name.Contains(keywords)).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
                else
                {
                    temp = _dbContext.Copter.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
            }
            // The total comes from a second query with the same keyword filter but no paging. With
            // 45 matching copters and pageSize 10, the page holds at most 10 items while the total
            // is 45. An empty keyword counts every copter.
            return new PagedList<Copter>(temp.ToList(), pageNumber, pageSize, 10, _dbContext.Copter.Count(c => string.IsNullOrEmpty(keywords) || c.Name.Contains(keywords)));
        }

        public async Task<IPagedList<DroneParm>> GetDroneParmSettingsAsync(int pageNumber = 1, int pageSize = 10, int? groupId = null, string keywords = null)
        {
            IQueryable<DroneParm> temp;
            if (groupId != null && groupId != 0)
            {
                if (!string.IsNullOrEmpty(keywords))
                {
                    temp = _dbContext.DroneParm.Where(c => c.Name.Contains(keywords)).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
                else
                {
                    temp = _dbContext.DroneParm.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(keywords))
                {
                    temp = _dbContext.DroneParm.Where(c => c.Name.Contains(keywords)).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
                else
                {
                    temp = _dbContext.DroneParm.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
            }
            // Same page-plus-total construction as GetCoptersAsync, filtering on DroneParm names.
            return new PagedList<DroneParm>(temp.ToList(), pageNumber, pageSize, 10, _dbContext.DroneParm.Count(c => string.IsNullOrEmpty(keywords) || c.Name.Contains(keywords)));
        }

        public async Task<IPagedList<FlightPlan>> GetFlightPlansAsync(int pageNumber = 1, int pageSize = 10, int? groupId = null, string keywords = null)
        {
            IQueryable<FlightPlan> temp;
            if(groupId != null && groupId != 0)
            {
                if(!string.IsNullOrEmpty(keywords))
                {
                    temp = _dbContext.FlightPlan.Where(c => c.Name.Contains(keywords)).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
                else
                {
                    temp = _dbContext.FlightPlan.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(keywords))
                {
                    temp = _dbContext.FlightPlan.Where(c => c.Name.Contains(keywords)).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
                else
                {
                    temp = _dbContext.FlightPlan.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
            }
            // Same page-plus-total construction as GetCoptersAsync, filtering on flight plan
            // names.
            return new PagedList<FlightPlan>(temp.ToList(), pageNumber, pageSize, 10, _dbContext.FlightPlan.Count(c => string.IsNullOrEmpty(keywords) || c.Name.Contains(keywords)));
        }

        public async Task<IPagedList<Record>> GetRecordsAsync(int pageNumber = 1, int pageSize = 10, FlightMode? mode = null, DateTimeOffset? beginDatetime = null, DateTimeOffset? endDatetime = null)
        {
            IQueryable<Record> temp;
            // The eight branches each apply only the filters whose arguments are non-null: equal
            // mode, RecordTime at or after beginDatetime, and RecordTime at or before endDatetime,
            // with both bounds inclusive.
            if(mode != null)
            {
                if(beginDatetime != null)
                {
                    if(endDatetime != null)
                    {
                        // Mode is cast to int on both sides, so a record matches when its stored
                        // mode has the requested enum's numeric value.
                        temp = _dbContext.Record.Where(c => (int)c.Mode == (int)mode && c.RecordTime >= beginDatetime && c.RecordTime <= endDatetime).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                    }
                    else
                    {
                        temp = _dbContext.Record.Where(c => (int)c.Mode == (int)mode && c.RecordTime >= beginDatetime).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                    }
                }
                else
                {
                    if(endDatetime != null)
                    {
                        temp = _dbContext.Record.Where(c => (int)c.Mode == (int)mode && c.RecordTime <= endDatetime).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                    }
                    else
                    {
                        temp = _dbContext.Record.Where(c => (int)c.Mode == (int)mode).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                    }
                }
            }
            else
            {
                if (beginDatetime != null)
                {
                    if (endDatetime != null)
                    {
                        temp = _dbContext.Record.Where(c => c.RecordTime >= beginDatetime && c.RecordTime <= endDatetime).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                    }
                    else
                    {
                        temp = _dbContext.Record.Where(c => c.RecordTime >= beginDatetime).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                    }
                }
                else
                {
                    if (endDatetime != null)
                    {
                        temp = _dbContext.Record.Where(c => c.RecordTime <= endDatetime).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                    }
                    else
                    {
                        temp = _dbContext.Record.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                    }
                }
            }
            // The count folds the same three optional filters into one predicate, each null
            // argument making its clause true, so it matches whichever branch built the page; for
            // example, mode set and both dates null counts every record with that mode.
            return new PagedList<Record>(temp.ToList(), pageNumber, pageSize, 10, _dbContext.Record.Count(c => (mode == null || (int)c.Mode == (int)mode) && (beginDatetime == null || c.RecordTime >= beginDatetime) && (endDatetime == null || c.RecordTime <= endDatetime)));
        }

        public async Task<IPagedList<Waypoint>> GetWaypointsAsync(int pageNumber = 1, int pageSize = 10, int? groupId = null, string keywords = null)
        {
            IQueryable<Waypoint> temp;
            if (groupId != null && groupId != 0)
            {
                if (!string.IsNullOrEmpty(keywords))
                {
                    temp = _dbContext.Waypoint.Where(c => c.Name.Contains(keywords)).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
                else
                {
                    temp = _dbContext.Waypoint.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(keywords))
                {
                    temp = _dbContext.Waypoint.Where(c => c.Name.Contains(keywords)).Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
                else
                {
                    temp = _dbContext.Waypoint.Skip((pageNumber - 1) * pageSize).Take(pageSize);
                }
            }
            // Same page-plus-total construction as GetCoptersAsync, filtering on waypoint names.
            return new PagedList<Waypoint>(temp.ToList(), pageNumber, pageSize, 10, _dbContext.Waypoint.Count(c => string.IsNullOrEmpty(keywords) || c.Name.Contains(keywords)));
        }

        public void Init()
        {
            _dbContext.EnsureCreated();
        }

        public async Task<bool> IsExisted(string id)
        {
            // Checks existence by UnionId, the key FindCopterAsync uses, without loading the
            // entity.
            return await _dbContext.Copter.AnyAsync(c => c.UnionId == id);
        }

        public async Task UpdateCopterAsync(Copter copter)
        {
            // Update tracks the passed copter as Modified, so the save writes all its columns from
            // this instance; Update throws if the context already tracks another instance with the
            // same key.
            _dbContext.Copter.Update(copter);
            await _dbContext.SaveChangesAsync();
        }

        public async Task UpdateFlightPlanAsync(FlightPlan flightPlan)
        {
            // Same Update-then-save behaviour as UpdateCopterAsync, applied to a flight plan.
            _dbContext.FlightPlan.Update(flightPlan);
            await _dbContext.SaveChangesAsync();
        }

        public async Task UpdateWaypointAsync(Waypoint waypoint)
        {
            // Same Update-then-save behaviour as UpdateCopterAsync, applied to a waypoint.
            _dbContext.Waypoint.Update(waypoint);
            await _dbContext.SaveChangesAsync();
        }

        public async Task DeleteDroneParmSettingAsync(int id)
        {
            await Task.CompletedTask;
        }

        public async Task DeleteDroneParmSettingAsync(DroneParm droneparm)
        {
            // Same attach-then-remove pattern as DeleteWaypointAsync, applied to one setting.
            if (_dbContext.Entry(droneparm).State == EntityState.Detached)
            {
                _dbContext.DroneParm.Attach(droneparm);
            }
            _dbContext.DroneParm.Remove(droneparm);
            await _dbContext.SaveChangesAsync();
        }

        public async Task DeleteDroneParmSettingAsync(IEnumerable<DroneParm> droneparms)
        {
            foreach (var p in droneparms)
            {
                if (_dbContext.Entry(p).State == EntityState.Detached)
                {
                    _dbContext.DroneParm.Attach(p);
                }
            }
            // All settings are removed in one save, after every detached one has been attached.
            _dbContext.DroneParm.RemoveRange(droneparms);
            await _dbContext.SaveChangesAsync();
        }

        public async Task AddDroneParmSettingAsync(DroneParm droneparm)
        {
            _dbContext.DroneParm.Add(droneparm);
            await _dbContext.SaveChangesAsync();
        }

        public async Task UpdateDroneParmSettingAsync(DroneParm droneparm)
        {
            // Same Update-then-save behaviour as UpdateCopterAsync, applied to a setting.
            _dbContext.DroneParm.Update(droneparm);
            await _dbContext.SaveChangesAsync();
        }

        public async Task AddRecordAsync(Record record)
        {
            // The record is only added to the context here; the counter below decides when it is
            // written.
            _dbContext.Record.Add(record);
            _count++;
            // Saves on every eleventh call: calls 1 to 10 leave records pending, and call 11
            // resets the counter and writes all eleven. Pending records are also written earlier
            // by any other save on this context, and are dropped if Rebuild disposes it first.
            if (_count > 10)
            {
                _count = 0;
                await _dbContext.SaveChangesAsync();
            }
        }

        /// <summary>
        /// 本地删除连接
        /// </summary>
        public void Rebuild()
        {
            // Disposing drops everything the old context tracks, including records still waiting
            // for AddRecordAsync's save; _count keeps its value, so the next save comes after
            // fewer than eleven new records.
            _dbContext?.Dispose();
            _dbContext = new ApplicationDbContext();
        }
    }
}
