/*
 * Describes a simulated copter on top of ICopter. SetProperties sets its state in one call, and
 * every parameter defaults to null, so callers can pass only the fields they need by name. The
 * Test* methods each set one battery value or fault flag, and TestForLosedContactAndRecovered
 * takes a timeout of 10000 unless told otherwise.
 */
using System;

namespace PrireRa.Copters
{
    public interface IFakeCopter : ICopter
    {
        /// <summary>
        /// 设置机器人属性
        /// </summary>
        void SetProperties(string id = null, double? latitude = null, double? longitude = null, float? altitude = null, string name = null, byte? batteryPer = null, Int16? heading = null,
            bool? isConnected = null, float? pitch = null, float? roll = null, byte? satCount = null, float? groundSpeed = null, double? flightDistance = null, double? flightDistance2D = null, TimeSpan? flightTimeSpan = null,
            GpsFixType? gpsFixType = null);

        /// <summary>
        /// The byte parameter limits any value passed here to 0–255 by its type alone.
        /// </summary>
        void TestBatteryPer(byte value);
        void TestIsBatteryCommunicationFailure(bool value);
        void TestIsBatteryDischargeCurrentOverload(bool value);
        void TestIsBatteryLow(bool value);
        void TestIsBatterySingleVoltageLow(bool value);
        void TestIsBatteryTemperatureHigh(bool value);
        void TestIsBatteryTemperatureLow(bool value);
        void TestIsBatteryTemperatureWarning(bool value);
        void TestIsBatteryVoltageDifferenceTooLarge(bool value);
        void TestIsBatteryVoltageLow(bool value);

        void TestForLosedContactAndRecovered(int timeout = 10000);
    }
}
