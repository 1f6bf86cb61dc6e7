using CYRINO.Dravalin.GuildsModelV2;
using CYRINO.Dravalin.GuildsV2;

// The answer to fetching an alliance: the service's outcome, and the alliance when it succeeded.
public class AllianceInfoFetchResult
{
    public CallbackArgs<FullGuildDataModel> Result;
    public AllianceInfo AllianceInfo;

    public AllianceInfoFetchResult(CallbackArgs<FullGuildDataModel> result)
    {
        Result = result;
        if (result.Result == CYRINO.Dravalin.GuildsV2.Result.Success && result.ResponseContainer.SingleItem != null)
        {
            AllianceInfo = new AllianceInfo(result.ResponseContainer.SingleItem);
        }
    }
}
