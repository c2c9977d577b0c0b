/*
 * Plain data holder for a circular zone with centre, radius, an allow flag and an optional end
 * time. It does no validation and raises no change notification.
 */
namespace PrireRa.IndustryToolDesktop.Models
{
    public class NoflyZone
    {
        private double _lat;
        private double _lng;
        private float _radius;
        private bool _isAllow;
        /// <summary>
        /// Nullable, so a zone can exist with no end time.
        /// </summary>
        private System.DateTime? endTime;

        public double Lat
        {
            get => _lat;
            set => _lat = value;
        }

        public double Lng
        {
            get => _lng;
            set => _lng = value;
        }

        public float Radius
        {
            get => _radius;
            set => _radius = value;
        }

        public bool IsAllow
        {
            get => _isAllow;
            set => _isAllow = value;
        }

        public System.DateTime? EndTime
        {
            get => endTime;
            set => endTime = value;
        }
    }
}
