/*
 * Full command surface of one copter. It combines the actions shared with the manager and the
 * mission actions with parameter reads and writes, channel overrides, pairing, file and socket
 * transfer, camera and CAN requests, and compass calibration. All are asynchronous except the two
 * compass calls.
 */
namespace PrireRa.Copters
{
    using System.Runtime.Versioning;



    using System.Threading.Tasks;
    public interface ICopterActions : ICopterActionsSharedByCopterManager, ICopterMissionActions
    {
        Task CircleAsync();
        Task RebootAsync(bool bootloaderMode = false);
        Task SetMobileControlAsync();
        /// <summary>
        /// Eight nullable channel values plus DesiredYaw, mirroring the nine optional nullable
        /// arguments of the shared SetMobileControlAsync.
        /// </summary>
        ushort? DesiredChannel1 { get; set; }
        ushort? DesiredChannel2 { get; set; }
        ushort? DesiredChannel3 { get; set; }
        ushort? DesiredChannel4 { get; set; }
        ushort? DesiredChannel5 { get; set; }
        ushort? DesiredChannel6 { get; set; }
        ushort? DesiredChannel7 { get; set; }
        ushort? DesiredChannel8 { get; set; }
        float? DesiredYaw { get; set; }
        bool IsEmergencyHoverActive { get; }
        Task FollowAsync(IVisibleStatus target, bool keepYawDiff = false, bool keepFacingTarget = true, bool keepAltDiff = true);
        Task GetCopterDataAsync();
        Task StopAllCopterDataAsync();
        Task RequestSpecialDataAsync(byte datastreamid, byte rate);
        /// <summary>
        /// The timeout defaults to -1 here and in SetParamAsync, while GetCANDataAsync defaults to
        /// 10000 milliseconds.
        /// </summary>
        Task<float> GetParamAsync(string paramName, int millisecondsTimeout =  -1);
        Task SetChannelsAsync();
        Task SetParamAsync(string paramName, float value, int millisecondsTimeout =  -1);
        Task StartPairingAsync();
        Task StopPairingAsync();
        /// <summary>
        /// File size and CRC are passed as separate low and high floats. A float holds whole
        /// numbers exactly only up to 16777216, so each part must stay within that to arrive
        /// unchanged.
        /// </summary>
        Task SendFileInfoAsync(float filetype, float operatecode, float packetnumber, float filesizelow, float filesizehigh, float fileCRCLow, float fileCRCHigh);
        Task SendFileTransModeAsync(float filetransmode);
        Task SendSocketInfoAsync(ushort min_packet_num, ushort max_packet_num, ushort last_max_seq, byte packet_count, byte check_result);
        Task CheckSocketInfoAsync();
        Task SendEncapsulatedDataAsync(ushort seqnr, byte[] data);
        Task GetSeatsInfoAsync();
        /// <summary>
        /// By default this sends ack 1 and length 2, and data stays null unless the caller supplies
        /// it.
        /// </summary>
        Task DoCameraAsync(byte seq, CameraCommand command, byte ack = 1, byte length = 2, byte[] data = null);
        Task<byte[]> GetCANDataAsync(byte cmd, byte[] data, int dataLen, int millisecondsTimeout =  10000);
        Task InterruptLowPowerReturn();
        Task RecoverLowPowerReturn();
        /// <summary>
        /// Unlike DoCameraAsync, this reports its outcome as a DoCameraCommandResult of Successful
        /// or Failed, and uvCode defaults to 0.
        /// </summary>
        Task<DoCameraCommandResult> DoNewCameraCommandAsync(byte seq, NewCameraCommand command, byte uvCode = 0);
        /// <summary>
        /// Compass calibration start and stop are synchronous, unlike the task-returning members
        /// around them.
        /// </summary>
        void StartCalibratingCompass();
        void StopCalibratingCompass();
    }
}
