/*
 * Reads and writes a copter's whole mission list, each returning a MissionReadWriteResult, with
 * timeouts defaulting to null. WriteMissionAsync writes a single mission.
 */
namespace PrireRa.Copters
{
    using System.Collections.Generic;
    using System.Runtime.Versioning;

    using System.Collections.Generic;


    using System.Threading.Tasks;
    public interface ICopterMissionActions
    {
        Task<MissionReadWriteResult> ReadMissionListAsync(int? millisecondsTimeout = new int?());
        Task<MissionReadWriteResult> WriteMissionListAsync(IList<IMission> missions, int? millisecondsTimeout = new int?());
        Task WriteMissionAsync(IMission mission);
    }
}
