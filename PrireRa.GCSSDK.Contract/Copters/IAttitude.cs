/*
 * Read-only orientation: Roll, Pitch and Yaw as floats, and Heading as a short.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public interface IAttitude
    {
        short Heading { get; }
        float Pitch { get; }
        float Roll { get; }
        float Yaw { get; }
    }
}
