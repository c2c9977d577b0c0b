namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum AdaptationType
    {
        PRIRERA,
        PX4
    }
}
