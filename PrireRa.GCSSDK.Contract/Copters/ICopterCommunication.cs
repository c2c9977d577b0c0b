/*
 * Exposes a copter's connection with a setter, so the transport can be replaced after the copter
 * is created.
 */
namespace PrireRa.Copters
{
    using PrireRa.Communication;
    using System.Runtime.Versioning;



    public interface ICopterCommunication
    {
        IConnection Connection { get; set; }

    }
}
