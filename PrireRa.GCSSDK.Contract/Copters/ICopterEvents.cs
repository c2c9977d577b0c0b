/*
 * Events a copter raises. Those typed as plain EventHandler carry no data, so a handler reads what
 * it needs from the copter. The typed ones carry arguments, such as ValueChangedEventArgs for
 * state and mode.
 */
namespace PrireRa.Copters
{
    using PrireRa.CopterControllers;
    using PrireRa.Models;
    using System;
    using System.Runtime.Versioning;



    public interface ICopterEvents
    {
        event EventHandler AltitudeChanged;
        event EventHandler AttitudeChanged;
        event EventHandler<DataStreamReceivedEventArgs> DataStreamReceived;
        event EventHandler<HeartbeatReceivedEventArgs> HeartbeatReceived;
        event EventHandler LocationChanged;
        event EventHandler<MissionItemReceivedEventArgs> MissionItemReceived;
        event EventHandler<PairingCompletedEventArgs> PairingCompleted;
        event EventHandler SensorDataReceived;
        event EventHandler ScaleImu2Received;
        event EventHandler SensorOffsetsReceived;
        event EventHandler FileTransResultReceived;
        event EventHandler TellCopterResultReceived;
        event EventHandler SocketInfoReceived;
        event EventHandler SeatsInfoReceived;
        event EventHandler EncapsulatedDataReceived;
        /// <summary>
        /// ValueChangedEventArgs wraps a CopterState here and a FlightMode on the next event, so
        /// both changes share one argument shape.
        /// </summary>
        event EventHandler<ValueChangedEventArgs<CopterState>> StateChanged;
        event EventHandler<ValueChangedEventArgs<FlightMode>> ModeChanged;
        event EventHandler<SystemStatusReceivedEventArgs> SystemStatusReceived;
        event EventHandler<BMSErrorsInfo> BatteryErrorOccurred;
        event EventHandler CameraDownStreamReceived;
        event EventHandler CameraStatusChanged;
        /// <summary>
        /// Compass calibration progress arrives through this event, apart from the synchronous
        /// start and stop calls in ICopterActions.
        /// </summary>
        event EventHandler<CalibratingCompassEventArgs> CalibratingCompass;
        event EventHandler GotLogData;
        event EventHandler<CCUDataReceivedEventArgs> CCUDataReceived;
    }
}
