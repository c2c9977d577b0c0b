using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace PrireRa.Communication
{
    /// <summary>
    /// 串口连接(同 PrireRa.GPS.SerialPortConnection, 加上 IConnection)
    /// </summary>
    public class SerialPortConnection : IConnection
    {
        private bool _internalIsOpen = false;
        private SerialPort _port;

        public event EventHandler<ExceptionThrownEventArgs> ExceptionThrown;
        public event EventHandler<MavlinkDataEventArgs> ReceivedMavlinkData;

        public bool IsRaisedReceivedDataEvent { get; set; }
        public int Available => _port.BytesToRead;
        public bool IsOpen => _internalIsOpen && _port.IsOpen;
        public string PortName => _port.PortName;
        public string SuggestedId => "SerialPort_" + PortName;
        public string SuggestedName => PortName;

        public SerialPortConnection(string portName, int baudRate = 115200)
        {
            _port = new SerialPort(portName, baudRate)
            {
                PortName = portName,
                DataBits = 8,
                StopBits = StopBits.One,
                Parity = Parity.None,
                BaudRate = baudRate,
                DtrEnable = false,
                RtsEnable = false,
                ReadBufferSize = (int) 1024 * 40,
                ReadTimeout = 2000
            };
        }

        public void Close()
        {
            _internalIsOpen = false;
            _port.Close();
        }

        public void Open()
        {
            _port.Open();
            _internalIsOpen = true;
        }

        public Task OpenAsync()
        {
            return Task.Run(Open);
        }

        public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token)
        {
            return Task.Run(() =>
            {
                while (Available == 0)
                {
                    if (!IsOpen)
                    {
                        return 0;
                    }
                    token.ThrowIfCancellationRequested();
                    Thread.Sleep(10);
                }

                try
                {
                    return _port.Read(buffer, offset, Math.Min(count, Available));
                }
                catch (Exception e)
                {
                    Close();
                    ExceptionThrown?.Invoke(this, new ExceptionThrownEventArgs(e));
                    return 0;
                }
            });
        }

        public Task WriteAsync(byte[] buffer, int offset, int count)
        {
            return Task.Run(() =>
            {
                try
                {
                    _port.Write(buffer, offset, count);
                }
                catch (Exception e)
                {
                    Close();
                    throw new Exception(e.ToString());
                }
            });
        }
    }
}
