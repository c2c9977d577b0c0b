/*
 * Enables controller kinds through one combined flags value and answers whether a given kind is
 * enabled, and whether the avatar is steering roll and pitch.
 */
namespace PrireRa.CopterControllers
{
    using System.Runtime.Versioning;



    public interface ICopterControllerManager
    {
        bool IsControllingRollPitchUsingAvatar { get; }
        void EnableCopterControllers(CopterControllerTypes controllerTypes);
        bool IsControllerEnabled(CopterControllerTypes controllerType);
    }
}
