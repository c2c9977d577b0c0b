namespace PrireRa.Copters
{
    using System;

    public class DataStreamReceivedEventArgs : EventArgs
    {
    }
}
