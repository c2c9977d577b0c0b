/*
 * Event data for a target position, with latitude and longitude as doubles and altitude as a
 * float, all set once in the constructor.
 */
using System;
using System.Runtime.CompilerServices;

namespace PrireRa.Copters
{
    public class TargetPositionEventArgs : EventArgs
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TargetPositionEventArgs(double lat, double lng, float alt)
        {
            // Values are stored as given, with no range check on latitude, longitude or altitude.
            Latitude = lat;
            Longitude = lng;
            Altitude = alt;
        }

        /// <summary>
        /// The protected setters let only derived classes change a position after construction.
        /// </summary>
        public double Latitude {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] protected set; }
        public double Longitude { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] protected set; }
        public float Altitude { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] protected set; }
    }
}
