/*
 * A controller that can be switched on or off and reports its controller-type flag.
 */
namespace PrireRa.CopterControllers
{
    using System;
    using System.Runtime.Versioning;



    public interface ICopterController
    {
        bool IsEnabled { get; set; }
        CopterControllerTypes Type { get; }
    }
}
