/*
 * Keeps every known copter in one ObservableCollection and a selected subset in another, so bound
 * views are notified of adds and removals. Searching is started and stopped explicitly, and the
 * inherited shared actions are also offered here at manager level.
 */
namespace PrireRa.CopterManagement
{
    using PrireRa.Copters;
    using System.Collections.ObjectModel;
    using System.Runtime.Versioning;



    using System.Threading.Tasks;
    public interface ICopterManager : ICopterActionsSharedByCopterManager
    {
        ObservableCollection<ICopter> AllCopters { get; }
        ICopter Copter { get; }
        bool IsSearching { get; }
        ObservableCollection<ICopter> SelectedCopters { get; }
        void AddOrUpdateCopter(ICopter copter);
        Task<bool> CheckStatusAndFlyToAsync(double lat, double lng);
        void RemoveCopter(ICopter copter);
        void SelectCopter(ICopter copter);
        void StartSearching();
        void StopSearching();
        void UnselectCopter(ICopter copter);
    }
}
