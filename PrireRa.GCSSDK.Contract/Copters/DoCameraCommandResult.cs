namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum DoCameraCommandResult
    {
        Successful,
        Failed,
        // name the desktop (015) uses
        成功 = Successful,
    }
}
