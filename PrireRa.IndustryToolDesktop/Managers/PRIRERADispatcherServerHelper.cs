using System.Linq;
using System.Threading.Tasks;
using PrireRa.Copter.ClientSdk;
using PrireRa.Copter.ClientSdk.DTO.Request;
using PrireRa.Copter.ClientSdk.Model;
using PrireRa.Http.Common.Requests;
using PrireRa.IndustryToolDesktop.Models;

namespace PrireRa.IndustryToolDesktop.Managers
{
    /// <summary>
    /// Takes and gives up control of a cloud copter (one that LoginManager listed) through the copter gateway.
    /// </summary>
    public static class PRIRERADispatcherServerHelper
    {
        private static readonly CopterControlClient _client = new CopterControlClient();

        public static async Task<bool> ApplyControlAsync(CopterModel copterModel, int opLevel)
        {
            var ret = await _client.ApplyControlAsync(new PrireRaRequest<ApplyControlRequestData>
            {
                ClientName = InitializaConfiguration.GWS_STATUS_XGCS_CLIENT,
                Data = new ApplyControlRequestData { OperationLevel = opLevel, CopterUuids = new[] { copterModel.CopterId } },
            });
            return ret.IsSucceeded && ret.Data?.Result?.Any(x => x.CopterUuid == copterModel.CopterId
                && x.OperationResult.Item1 == ErrorCode.NoError && x.OperationResult.Item2 == ApplyControlResult.Accepted) == true;
        }

        public static async Task<bool> GiveUpControlAsync(CopterModel copterModel)
        {
            var ret = await _client.GiveUpControlAsync(new PrireRaRequest<CopterIdListRequestData>
            {
                ClientName = InitializaConfiguration.GWS_STATUS_XGCS_CLIENT,
                Data = new CopterIdListRequestData { CopterUuids = new[] { copterModel.CopterId } },
            });
            return ret.IsSucceeded && ret.Data?.Result?.Any(x => x.CopterUuid == copterModel.CopterId && x.OperationResult == ErrorCode.NoError) == true;
        }
    }
}
