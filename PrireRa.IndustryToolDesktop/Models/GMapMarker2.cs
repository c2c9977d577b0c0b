/*
 * Defines three marker types for the GMap WPF control, each built only from a position and each
 * carrying one extra object: an action for a control bar, a copter for a vehicle marker, and
 * mission data for a waypoint.
 */
using System;
using GMap.NET.WindowsPresentation;
using GMap.NET;

namespace PrireRa.IndustryToolDesktop.Models
{
    /// <summary>
    /// 控制条
    /// </summary>
    public class ControlBarGMapMarker : GMapMarker
    {
        private object action;

        public object Action
        {
            get => action;
            set => action = value;
        }
        public ControlBarGMapMarker(PointLatLng pos)
            : base(pos)
        {
            // The control bar starts with a go-to action, so Action is non-null until a caller
            // replaces it.
            action = new Actions.GoToAction();
        }

       

    }

    //飞行器
    public class CpGMapMarker : GMapMarker
    {
        private PrireRa.Copters.ICopter _Copter;

        public PrireRa.Copters.ICopter Copter
        {
            get => _Copter;
            set
            {
                _Copter = value;
                // Setting the copter announces a change to the name IsDead rather than Copter, so
                // anything bound to IsDead is read again whenever the copter is swapped.
                OnPropertyChanged("IsDead");
            }
           
        }
        public CpGMapMarker(PointLatLng pos)
            : base(pos)
        {

        }
        


    }

    /// <summary>
    /// 航点
    /// </summary>
    public class WpGMapMarker : GMapMarker
    {
        private MissionEx missionEx;

        public MissionEx MissionEx
        {
            get => missionEx;
            set => missionEx = value;
        }
        public WpGMapMarker(PointLatLng pos)
            : base(pos)
        {

        }

      

    }

    
}
