/*
 * Whether a camera reply has arrived: Default 0 or HasReplied 1.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    public enum CameraResponseType : byte
    {
        Default,
        HasReplied
    }
}
