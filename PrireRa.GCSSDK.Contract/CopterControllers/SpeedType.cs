/*
 * Two speed settings, slow and fast, with values 0 and 1.
 */
namespace PrireRa.CopterControllers
{
    using System.Runtime.Versioning;



    public enum SpeedType
    {
        SpeedSlow,
        SpeedFast
    }
}
