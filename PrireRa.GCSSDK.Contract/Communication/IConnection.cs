/*
 * Defines a byte transport for MAVLink traffic. A caller opens it with OpenAsync, moves bytes
 * through ReadAsync and WriteAsync over a slice of a buffer given by offset and count, and ends
 * with Close. Failures and received MAVLink data come back through the two events.
 */
namespace PrireRa.Communication
{
    using System;
    using System.Runtime.Versioning;



    using System.Threading.Tasks;
    using System.Threading;
    public interface IConnection
    {
        event EventHandler<ExceptionThrownEventArgs> ExceptionThrown;
        event EventHandler<MavlinkDataEventArgs> ReceivedMavlinkData;
        bool IsRaisedReceivedDataEvent { get; set; }
        bool IsOpen { get; }
        string SuggestedId { get; }
        string SuggestedName { get; }
        void Close();
        Task OpenAsync();
        Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token);
        Task WriteAsync(byte[] buffer, int offset, int count);
    }
}
