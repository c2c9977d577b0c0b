namespace PrireRa.Models
{
    public class SensorBase : EHObservableObject
    {
    }

    public static class SensorBaseExtensions
    {
        // Nothing in the first commit reads a bound parameter dictionary: the call stays a no-op.
        public static void BindingParamsDic(this EHObservableObject sensor)
        {
        }
    }
}
