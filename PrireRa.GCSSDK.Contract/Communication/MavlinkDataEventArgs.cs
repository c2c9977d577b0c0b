namespace PrireRa.Communication
{
    using System;

    public class MavlinkDataEventArgs : EventArgs
    {
    }
}
