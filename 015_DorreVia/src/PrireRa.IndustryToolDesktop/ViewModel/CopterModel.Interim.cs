// Interim: the way-line model (MissionEx, MissionExCollectionBase, MissionQueueManager) names CopterModel, the
// connected-copter view model in CopterModel.cs beside this file. That file comes into the build with the
// connecting / flight-control issue (13); until then this class holds only the members the way-line files use.
// Delete this file when CopterModel.cs is built.
using GalaSoft.MvvmLight;
using PrireRa.Copters;
using PrireRa.IndustryToolDesktop.Managers;

namespace PrireRa.IndustryToolDesktop.Models
{
    public class CopterModel : ObservableObject
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { Set(() => Name, ref _Name, value); }
        }

        private ICopter _Copter;
        public ICopter Copter
        {
            get { return _Copter; }
            set { Set(() => Copter, ref _Copter, value); }
        }

        private WayLine _WayLine;
        public WayLine WayLine
        {
            get { return _WayLine; }
            set { Set(() => WayLine, ref _WayLine, value); }
        }

        private CopterMapContext _CopterMapContext;
        public CopterMapContext CopterMapContext => _CopterMapContext ?? (_CopterMapContext = new CopterMapContext());

        public MissionQueueManager MissionQueueManager { get; set; }

        private double _GuidedStretch;
        public double GuidedStretch
        {
            get { return _GuidedStretch; }
            set { Set(() => GuidedStretch, ref _GuidedStretch, value); }
        }

        private double _TotalStretch;
        public double TotalStretch
        {
            get { return _TotalStretch; }
            set { Set(() => TotalStretch, ref _TotalStretch, value); }
        }
    }
}
