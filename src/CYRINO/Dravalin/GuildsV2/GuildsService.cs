using System;
using System.Collections.Generic;

namespace CYRINO.Dravalin.GuildsV2
{
    // Calls "Guilds.<op>" of the publisher's API (DAPI) for the player of the current session. The server answers
    // {"data": ...} on success, {"error": "<ResultCode>", "message": "..."} on failure.
    internal static class GuildsService
    {
        public static void Call<T>(string op, Dictionary<string, object> args, Func<object, T> parse, Callback<T> cb)
        {
            DapiClientV2.Singleton.CallImmediate("Guilds." + op, args, response =>
            {
                CallbackArgs<T> result = new CallbackArgs<T>();
                if (response.Data == null)
                {
                    result.Result = Result.ServerUnavailable;
                    result.ResponseCodeAsEnum = ResultCode.SERVER_SERVICE_UNAVAILABLE;
                    result.ResponseMessage = response.ErrorMessage;
                }
                else if (response.Error || response.Data.ContainsKey("error"))
                {
                    string code = response.Data.GetOrDefault("error", string.Empty);
                    ResultCode parsed;
                    result.Result = Result.Failure;
                    result.ResponseCodeAsEnum = Enum.TryParse(code, out parsed) ? parsed : ResultCode.CLIENT_CLIENT_ERROR;
                    result.ResponseMessage = response.Data.GetOrDefault("message", code);
                }
                else
                {
                    object data;
                    response.Data.TryGetValue("data", out data);
                    result.Result = Result.Success;
                    result.ResponseCodeAsEnum = ResultCode.NONE;
                    result.ResponseContainer.SingleItem = parse(data);
                }
                if (cb != null)
                {
                    cb(result);
                }
            });
        }

        public static Dictionary<string, object> Dict(object data)
        {
            return data as Dictionary<string, object> ?? new Dictionary<string, object>();
        }
    }
}
