/*
 * Describes one mutable mission item: a command with four float parameters, a position, and a
 * ushort sequence number.
 */
namespace PrireRa.Copters
{
    public interface IMission
    {
        float Altitude { get; set; }
        FlightCommand Command { get; set; }
        double Latitude { get; set; }
        double Longitude { get; set; }
        float Param1 { get; set; }
        float Param2 { get; set; }
        float Param3 { get; set; }
        float Param4 { get; set; }
        ushort Sequence { get; set; }
    }
}
