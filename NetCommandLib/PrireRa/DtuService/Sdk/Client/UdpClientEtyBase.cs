using System;
using System.ComponentModel;
using System.Threading;
namespace PrireRa.DtuService.Sdk.Client
{
    /// <summary>
    /// A client entity reached over UDP: its connection, online state, and the reading and keep-alive loops that subclasses run.
    /// </summary>
    public abstract class UdpClientEtyBase : INotifyPropertyChanged, IDisposable
    {
        bool _isOnline;
        protected MyUdpConnection _connection;
        protected CancellationTokenSource _cts;
        protected CancellationTokenSource _ctsKeepAlive;

        protected UdpClientEtyBase(MyUdpConnection connection)
        {
            _connection = connection;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsOnline
        {
            get => _isOnline;
            protected set
            {
                if (_isOnline != value)
                {
                    _isOnline = value;
                    RaisePropertyChanged(nameof(IsOnline));
                }
            }
        }

        protected MyUdpConnection Client => _connection;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void StartReadingPacketAsync()
        {
            _cts = new CancellationTokenSource();
        }

        protected void StopReadingPacketAsync()
        {
            _cts?.Cancel();
        }

        protected abstract void StartSendOnlinePacketForKeepingAlive();

        protected void StopSendOnlinePacketForKeepingAlive()
        {
            _ctsKeepAlive?.Cancel();
        }

        public virtual void Dispose()
        {
            _connection.Dispose();
        }
    }
}
