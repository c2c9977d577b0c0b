/*
 * Read model of one copter, joining location, attitude and visible status with battery, flight,
 * channel, sensor and camera values. Most members are read-only. Transfer results, packet
 * counters, seats, camera fields, the Mag and Acc values and a few flags have setters, so code
 * other than the copter itself can write them.
 */
namespace PrireRa.Copters
{
    using PrireRa.Geography;
    using PrireRa.Models;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Versioning;

    using System.Collections.Generic;


    public interface ICopterStatus : IVisibleStatus, ILocation, ILocation2D, IAttitude
    {
        float AirSpeed { get; }
        bool CanTakeOff { get; }
        bool LowBatteryLand { get; }
        bool LowBatteryReturn { get; }
        /// <summary>
        /// CanFlyTime, ReturnTime and LandTime are floats. The type gives no unit for them.
        /// </summary>
        float CanFlyTime { get; }
        float ReturnTime { get; }
        float LandTime { get; }
        bool MissionOK { get; }
        bool OnTheGround { get; }
        bool IsTakingOff { get; }
        bool ReturnFinished { get; }
        bool ReturnLanding { get; }
        bool ReturnLandingAcceptsRollPitchControl { get; set; }
        /// <summary>
        /// Eight read-only channel values, one for each of the eight desired channels in
        /// ICopterActions.
        /// </summary>
        ushort Channel1 { get; }
        ushort Channel2 { get; }
        ushort Channel3 { get; }
        ushort Channel4 { get; }
        ushort Channel5 { get; }
        ushort Channel6 { get; }
        ushort Channel7 { get; }
        ushort Channel8 { get; }
        ushort CurrentMissionSeq { get; }
        /// <summary>
        /// Nullable, so code must handle a missing version before comparing. FirmwareVersionText
        /// gives the version as a string.
        /// </summary>
        uint? FirmwareVersion { get; }
        string FirmwareVersionText { get; }
        double FlightDistance { get; }
        double FlightDistance2D { get; }
        TimeSpan FlightTimeSpan { get; }
        float GroundSpeed { get; }
        float ClimbSpeed { get; }
        bool HasSwitchedToGpsMode { get; }
        /// <summary>
        /// Unsigned 64-bit, so even at 1000 heartbeats a second the count would take hundreds of
        /// millions of years to wrap.
        /// </summary>
        ulong HeartbeatCount { get; }
        bool IsAbsolutelyConnected { get; }
        bool IsCheckingConnection { get; set; }
        bool IsConnected { get; }
        bool IsGpsAccurate { get; }
        bool IsPairing { get; }
        bool IsUnlocked { get; }
        /// <summary>
        /// Nullable, so an unknown mission count stays distinct from a count of zero.
        /// </summary>
        ushort? MissionCount { get; }
        FlightMode Mode { get; }
        CopterState State { get; }
        string StatusText { get; }
        ILocation TakeOffPoint { get; set; }
        string UniqueId { get; }
        /// <summary>
        /// The transfer results and socket counters below are settable bytes and ushorts.
        /// </summary>
        byte Tellcopter_Result { get; set; }
        byte Filetransmode_Result { get; set; }
        byte Encapsulated_Data_Result { get; set; }
        /// <summary>
        /// These five match, in type and order, the parameters of SendSocketInfoAsync: min, max and
        /// last sequence as ushorts, then count and check result as bytes.
        /// </summary>
        ushort Min_Packet_Num { get; set; }
        ushort Max_Packet_Num { get; set; }
        ushort Last_Max_Seq { get; set; }
        byte Packet_Count { get; set; }
        byte SocketInfo_Check_Result { get; set; }
        byte[] Seats { get; set; }
        byte Filled_Seats { get; set; }
        byte CameraLength { get; set; }
        /// <summary>
        /// Camera fields typed by the byte enums CameraCommand, CameraResponseType and
        /// CameraStatusType.
        /// </summary>
        CameraCommand CameraCommand { get; set; }
        CameraResponseType CameraResponse { get; set; }
        CameraStatusType CameraStatus { get; set; }
        bool HasBallCamera { get; set; }
        string GimbalVersion { get; set; }
        PrireRaCopterType CopterType { get; set; }
        /// <summary>
        /// ApType is read-only here, while CopterType just above has a setter.
        /// </summary>
        ApType ApType { get; }
        /// <summary>
        /// Two sets of Mag and Acc axes as shorts, with X, Y and Z offsets as floats for Mag only.
        /// </summary>
        short MagX { get; set; }
        short MagY { get; set; }
        short MagZ { get; set; }
        short MagX2 { get; set; }
        short MagY2 { get; set; }
        short MagZ2 { get; set; }
        float MagOftX { get; set; }
        float MagOftY { get; set; }
        float MagOftZ { get; set; }
        short AccX { get; set; }
        short AccY { get; set; }
        short AccZ { get; set; }
        short AccX2 { get; set; }
        short AccY2 { get; set; }
        short AccZ2 { get; set; }
        /// <summary>
        /// GPSIndexInUsed, on the next line, is an int position in this list.
        /// </summary>
        List<GPS> GPSs { get; }
        int GPSIndexInUsed { get; }
        bool IsInSlowLoiter { get; }
        PowerBattery PowerBattery { get; }
        bool IsNewFCS { get; }
    }
}
