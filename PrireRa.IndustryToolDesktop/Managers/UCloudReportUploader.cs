/*
 * Connects to the UCloud service by verifying a flight ID once a connected copter and both IDs are
 * set. It then turns queued take-off, track and landing actions into API calls tagged with the
 * drone registration ID.
 */
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Managers
{
    public class UCloudReportUploader : ReportUploaderBase
    {
        public string DroneRegId
        {
            get => _uCloudDroneRegId;
            set => Set(() => DroneRegId, ref _uCloudDroneRegId, value);
        }

        public string FlightId
        {
            get => _uCloudFlightId;
            set => Set(() => FlightId, ref _uCloudFlightId, value);
        }

        private string _uCloudDroneRegId;
        private string _uCloudFlightId;

        private readonly UCloudHttpAPI _uCloundApi;

        public UCloudReportUploader()
        {
            _uCloundApi = new UCloudHttpAPI();
        }

        protected override async Task<bool> DoWorkWhenNotVerified()
        {
            // Verification waits until the copter is connected, has a unique ID, and both FlightId
            // and DroneRegId are non-empty; otherwise it retries after a second.
            if (Copter != null && Copter.IsConnected && !string.IsNullOrEmpty(Copter.UniqueId) && !string.IsNullOrEmpty(FlightId) && !string.IsNullOrEmpty(DroneRegId))
            {
                // The flight ID is padded with spaces to 32 characters, so "F1" is sent as "F1"
                // followed by 30 spaces; longer IDs are sent unchanged.
                var result = await _uCloundApi.VerifyAsync(FlightId.PadRight(32));
                if (result == APIResult.SuccessedToVerify)
                {
                    IsConnected = true;
                }
                else if(result == APIResult.FailedToVerify || result == APIResult.RequestFailed)
                {
                    // Any other result returns at once, and the base loop's own two-second pause
                    // follows.
                    await Task.Delay(2000,_ctsUCloud.Token);
                }
            }
            else
            {
                await Task.Delay(1000,_ctsUCloud.Token);
            }

            // The base loop ignores this value; only IsConnected decides what happens next.
            return true;
        }

        protected override async Task<bool> HandleOneActionItem(UploadAction actionItem)
        {

            if (Copter != null)
            {
                // Starts as success, so an action not listed in the switch is consumed without a
                // call and counts as sent.
                var result = APIResult.SuccessedToVerify;
                switch (actionItem)
                {
                    case UploadAction.Land:
                        result = await _uCloundApi.SendLandInfoAsync(DroneRegId);
                        break;
                    case UploadAction.Track:
                        // Altitude is passed once as-is and once cast to int. Pitch and roll are
                        // truncated to int, and ground speed is scaled by 100 and then truncated,
                        // so 5.278 becomes 527.
                        result = await _uCloundApi.SendTackInfoAsync(DroneRegId, Copter.Longitude, Copter.Latitude, Copter.Altitude,(int)Copter.Altitude,Copter.Heading,(int)Copter.Pitch,(int)Copter.Roll,(int)(Copter.GroundSpeed*100));
                        break;
                    case UploadAction.TakeOff:
                        result = await _uCloundApi.SendTakingOffInfoAsync(DroneRegId);
                        break;
                }

                // Only RequestFailed is treated as failure, which makes the base drop the
                // connection and re-verify; any other result counts as delivered.
                return result != APIResult.RequestFailed;
            }
            // Without a copter, the item is consumed and reported as sent.
            return true;
        }
    }
}
