/*
 * Actions offered both on a single copter and through the copter manager: connecting, locking and
 * unlocking, mode changes, movement, channel overrides and emergency hover. Every member returns a
 * task except UpdateAvatarSource and StopEmergencyHover.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    using System.Threading.Tasks;
    public interface ICopterActionsSharedByCopterManager
    {
        /// <summary>
        /// Each channel and the yaw default to null, so a caller names only the ones it sets, for
        /// example SetMobileControlAsync(ch3: 1500).
        /// </summary>
        Task SetMobileControlAsync(ushort? ch1 = new ushort?(), ushort? ch2 = new ushort?(), ushort? ch3 = new ushort?(), ushort? ch4 = new ushort?(), ushort? ch5 = new ushort?(), ushort? ch6 = new ushort?(), ushort? ch7 = new ushort?(), ushort? ch8 = new ushort?(), float? yaw = new float?());
        Task AutoAsync();
        void UpdateAvatarSource(IAvatarSource source);
        /// <summary>
        /// With two overloads present, a call with no arguments binds to this parameterless one by
        /// C# overload rules. The overload taking an AdaptationType is chosen only when a type is
        /// passed.
        /// </summary>
        Task ConnectAsync();
        Task ConnectAsync(AdaptationType type = AdaptationType.PRIRERA);
        Task DisconnectAsync();
        Task FloatAsync();
        Task FlyToAsync(double lat, double lng);
        Task FlyToAsync(double lat, double lng, float alt);
        Task HoverAsync();
        Task LandAsync();
        Task LockAsync();
        Task ReturnToLaunchAsync();
        /// <summary>
        /// Sixteen optional channels, twice the eight that SetMobileControlAsync takes, each
        /// defaulting to null.
        /// </summary>
        Task SetChannelsAsync(ushort? channel1 = new ushort?(), ushort? channel2 = new ushort?(), ushort? channel3 = new ushort?(), ushort? channel4 = new ushort?(), ushort? channel5 = new ushort?(), ushort? channel6 = new ushort?(), ushort? channel7 = new ushort?(), ushort? channel8 = new ushort?(), ushort? channel9 = new ushort?(), ushort? channel10 = new ushort?(), ushort? channel11 = new ushort?(), ushort? channel12 = new ushort?(), ushort? channel13 = new ushort?(), ushort? channel14 = new ushort?(), ushort? channel15 = new ushort?(), ushort? channel16 = new ushort?());
        Task StartEmergencyHoverAsync();
        void StopEmergencyHover();
        /// <summary>
        /// Altitude defaults to 10. This is the only action here whose task carries a bool result.
        /// </summary>
        Task<bool> TakeOffAsync(float alt = 10f);
        Task UnlockAsync();
    }
}
