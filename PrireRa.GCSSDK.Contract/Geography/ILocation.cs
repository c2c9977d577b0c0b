/*
 * Read-only position: ILocation2D holds latitude and longitude, and ILocation adds a float
 * altitude.
 */
namespace PrireRa.Geography
{
    public interface ILocation2D
    {
        double Latitude { get; }
        double Longitude { get; }
    }

    public interface ILocation : ILocation2D
    {
        float Altitude { get; }
    }
}
