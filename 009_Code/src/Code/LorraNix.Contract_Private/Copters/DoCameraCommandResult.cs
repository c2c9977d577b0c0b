namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum DoCameraCommandResult
    {
        Successful,
        Failed
    }
}
