using System;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.Communication
{
    /// <summary>
    /// 串口连接: PrireRa.GPS.SerialPortConnection 加上 IConnection
    /// </summary>
    public class SerialPortConnection : PrireRa.GPS.SerialPortConnection, IConnection
    {
        public event EventHandler<ExceptionThrownEventArgs> ExceptionThrown;
        public event EventHandler<MavlinkDataEventArgs> ReceivedMavlinkData;

        public bool IsRaisedReceivedDataEvent { get; set; }

        public SerialPortConnection(string portName, int baudRate = 115200) : base(portName, baudRate)
        {
        }

        public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token)
        {
            return Task.Run(() =>
            {
                while (IsOpen && Available == 0)
                {
                    token.ThrowIfCancellationRequested();
                    Thread.Sleep(10);
                }
                return IsOpen ? Read(buffer, offset, Math.Min(count, Available)) : 0;
            });
        }

        public Task WriteAsync(byte[] buffer, int offset, int count)
        {
            return Task.Run(() => Write(buffer, offset, count));
        }
    }
}
