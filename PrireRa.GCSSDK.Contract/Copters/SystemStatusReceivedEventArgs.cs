/*
 * Event data that reports five sensor health flags, where true means the sensor was reported as
 * unhealthy. The flags are set once in the constructor and cannot be changed afterwards.
 */
namespace PrireRa.Copters
{
    using System;

    public class SystemStatusReceivedEventArgs : EventArgs
    {
        private bool _accelBadHealth;
        private bool _barometerBadHealth;
        private bool _compassBadHealth;
        private bool _gpsBadHealth;
        private bool _gyroBadHealth;

        /// <summary>
        /// The parameter order is gps, gyro, accel, compass, barometer, which differs from the
        /// alphabetical order of the properties. All five parameters are bool, so a caller who
        /// passes the values in the wrong order still compiles, and the health of the wrong sensor
        /// is reported without any error.
        /// </summary>
        public SystemStatusReceivedEventArgs(bool gpsBadHealth, bool gyroBadHealth, bool accelBadHealth, bool compassBadHealth, bool barometerBadHealth)
        {
            GpsBadHealth = gpsBadHealth;
            GyroBadHealth = gyroBadHealth;
            AccelBadHealth = accelBadHealth;
            CompassBadHealth = compassBadHealth;
            BarometerBadHealth = barometerBadHealth;
        }

        /// <summary>
        /// This setter and the other four are private, so handlers get a fixed snapshot of the five
        /// flags.
        /// </summary>
        public bool AccelBadHealth
        {
            get
            {
                return _accelBadHealth;
            }
            private set
            {
                _accelBadHealth = value;
            }
        }

        public bool BarometerBadHealth
        {
            get
            {
                return _barometerBadHealth;
            }
            private set
            {
                _barometerBadHealth = value;
            }
        }

        public bool CompassBadHealth
        {
            get
            {
                return _compassBadHealth;
            }
            private set
            {
                _compassBadHealth = value;
            }
        }

        public bool GpsBadHealth
        {
            get
            {
                return _gpsBadHealth;
            }
            private set
            {
                _gpsBadHealth = value;
            }
        }

        public bool GyroBadHealth
        {
            get
            {
                return _gyroBadHealth;
            }
            private set
            {
                _gyroBadHealth = value;
            }
        }
    }
}
