namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum CameraStatusType : byte
    {
        Default,
        Ready = 16,
        Recording
    }
}
