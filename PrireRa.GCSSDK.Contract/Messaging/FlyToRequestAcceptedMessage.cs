/*
 * Wraps a RequestFlyToMessage that is set once at construction and exposed read-only; it holds no
 * copter.
 */
namespace PrireRa.Messaging
{
    public class FlyToRequestAcceptedMessage
    {
        private readonly RequestFlyToMessage _request;
        
        public RequestFlyToMessage Request => _request;

        public FlyToRequestAcceptedMessage(RequestFlyToMessage request)
        {
            _request = request;
        }
    }
}
