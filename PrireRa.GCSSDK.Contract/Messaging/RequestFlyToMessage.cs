namespace PrireRa.Messaging
{
    public class RequestFlyToMessage
    {
    }
}
