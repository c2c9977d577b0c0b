namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum ApType
    {
        None = 0,
        Unknown = 1,
        QuadRotor = 2,
        FixedWing = 3,
        Helicopter = 4,
        MissionObstacleSystem = 5,
        // autopilot kinds the desktop's copter-page converters (015) name
        B = 100, C,
        // names the desktop (015) uses
        Undefined = None,
        P1 = 6,
        E386 = 7,
        // names 015's FlightControlViewModel2 uses
        APTYPE_IOP,
        Apkit,
        Driver,
        EH216S,
        Industrial,
        Tree,
        VTOL,
        // the multirotor and fixed-wing/VTOL autopilots, as the heartbeat reports them, under the names the desktop
        // (015: FlightTimerViewModel, ApTypeAndCopterTypeToParamSettingViewConverter) reads
        MultiRotor = QuadRotor,
        Rtk2 = QuadRotor, APV410 = FixedWing,
    }
}
