namespace PrireRa.Geography
{
    public class EHLocation : ILocation
    {
        public EHLocation(double latitude, double longitude, float altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public float Altitude { get; }
    }
}
