namespace PrireRa.DtuService.Sdk.Client
{
    /// <summary>
    /// The ground-control-station client that a command client belongs to.
    /// </summary>
    public class GCSClientEty
    {
    }
}
