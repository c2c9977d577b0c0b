namespace PrireRa.Copters
{
    using System;
    using System.ComponentModel;

    public interface ICopter : ICopterActions, ICopterStatus, ICopterEvents, ICopterCommunication, INotifyPropertyChanged, IDisposable
    {
    }
}
