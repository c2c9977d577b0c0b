namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    using System.Threading.Tasks;
    public interface ICopterActionsSharedByCopterManager
    {
        Task SetMobileControlAsync(ushort? ch1 = new ushort?(), ushort? ch2 = new ushort?(), ushort? ch3 = new ushort?(), ushort? ch4 = new ushort?(), ushort? ch5 = new ushort?(), ushort? ch6 = new ushort?(), ushort? ch7 = new ushort?(), ushort? ch8 = new ushort?(), float? yaw = new float?());
        Task AutoAsync();
        void UpdateAvatarSource(IAvatarSource source);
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
        Task SetChannelsAsync(ushort? ch1 = new ushort?(), ushort? ch2 = new ushort?(), ushort? ch3 = new ushort?(), ushort? ch4 = new ushort?(), ushort? ch5 = new ushort?(), ushort? ch6 = new ushort?(), ushort? ch7 = new ushort?(), ushort? ch8 = new ushort?(), ushort? ch9 = new ushort?(), ushort? ch10 = new ushort?(), ushort? ch11 = new ushort?(), ushort? ch12 = new ushort?(), ushort? ch13 = new ushort?(), ushort? ch14 = new ushort?(), ushort? ch15 = new ushort?(), ushort? ch16 = new ushort?());
        Task StartEmergencyHoverAsync();
        void StopEmergencyHover();
        Task<bool> TakeOffAsync(float alt = 10f);
        Task UnlockAsync();
    }
}
