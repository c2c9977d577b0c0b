// Interim: the waypoint actions test `copter as EHCopter` / `sender as CopterImplSharedPart` (the MAVLink copter
// classes of 009, which the MAVLink-copter issue (5) writes). Until those are built these two types hold only the
// members the actions read, so a copter that is neither keeps the actions' non-EH path. Delete this file when
// 009 has them (015's csproj makes the clash, CS0436, an error so it can't go unnoticed).
namespace PrireRa.Copters
{
    public abstract class CopterImplSharedPart
    {
        public FlightMode Mode { get; protected set; }
        public InnerMode InnerMode { get; protected set; }
        public int CurrentMissionSeq { get; protected set; }
    }

    public abstract class EHCopter : CopterImplSharedPart
    {
    }
}
