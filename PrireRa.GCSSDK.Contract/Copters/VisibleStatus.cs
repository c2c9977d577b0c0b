/*
 * Mutable snapshot of a vehicle's id, name, position and attitude. It implements the location, 2D
 * location and attitude interfaces over the same fields, so one object can be passed to code that
 * needs any of these views.
 */
namespace PrireRa.Copters
{
    using PrireRa.Geography;

    public class VisibleStatus : IVisibleStatus, ILocation, ILocation2D, IAttitude
    {
        /// <summary>
        /// Altitude and the three attitude angles are floats, while latitude and longitude are
        /// doubles.
        /// </summary>
        private float _altitude;
        private string _id;
        private double _latitude;
        private double _longitude;
        private string _name;
        private float _pitch;
        private float _roll;
        private float _yaw;

        public float Altitude
        {
            get
            {
                return _altitude;
            }
            set
            {
                _altitude = value;
            }
        }

        /// <summary>
        /// Heading has no backing field. It is recomputed from Yaw on every read through
        /// GeographyUtils.NormalizeDirection and then cast to short, which drops any fractional
        /// part, so setting Yaw is the only way to change it.
        /// </summary>
        public short Heading
        {
            get
            {
                return (short) GeographyUtils.NormalizeDirection(Yaw);
            }
        }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// No range check is applied, so out-of-range coordinates are stored as given.
        /// </summary>
        public double Latitude
        {
            get
            {
                return _latitude;
            }
            set
            {
                _latitude = value;
            }
        }

        public double Longitude
        {
            get
            {
                return _longitude;
            }
            set
            {
                _longitude = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public float Pitch
        {
            get
            {
                return _pitch;
            }
            set
            {
                _pitch = value;
            }
        }

        public float Roll
        {
            get
            {
                return _roll;
            }
            set
            {
                _roll = value;
            }
        }

        /// <summary>
        /// Changing Yaw also changes the next Heading read, so the two never disagree.
        /// </summary>
        public float Yaw
        {
            get
            {
                return _yaw;
            }
            set
            {
                _yaw = value;
            }
        }
    }
}
