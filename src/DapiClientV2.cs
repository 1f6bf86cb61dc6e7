using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using UnityEngine;

// Client of the publisher's API (DAPI): posts {method, args, session} as JSON to LTConstants.DapiUrl and hands
// the answer to the callback on the main thread; a failed call answers with Error set.
public class DapiClientV2
{
    public static readonly DapiClientV2 Singleton = new DapiClientV2();

    private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

    public LTUserSession CurrentSessionObject
    {
        get { return LTUsersessionManager.Singleton.CurrentSession; }
    }

    public void CallImmediate(string method, Dictionary<string, object> args, Action<DapiResponse> callback)
    {
        Dictionary<string, object> body = new Dictionary<string, object>
        {
            { "method", method },
            { "args", args ?? new Dictionary<string, object>() },
        };
        if (CurrentSessionObject != null)
        {
            body["zid"] = CurrentSessionObject.Zid.ToString();
            body["sessionToken"] = CurrentSessionObject.SessionToken;
        }
        string json = MiniJSON.Json.Serialize(body);
        http.PostAsync(LTConstants.DapiUrl, new StringContent(json, Encoding.UTF8, "application/json")).ContinueWith(task =>
        {
            DapiResponse response = new DapiResponse();
            try
            {
                HttpResponseMessage message = task.Result;
                response.StatusCode = (int)message.StatusCode;
                response.Data = MiniJSON.Json.Deserialize(message.Content.ReadAsStringAsync().Result) as Dictionary<string, object>;
                response.Error = !message.IsSuccessStatusCode || response.Data == null;
            }
            catch (Exception e)
            {
                response.Error = true;
                response.ErrorMessage = (e.InnerException ?? e).Message;
            }
            if (callback != null)
            {
                EngineLoop.Post(() => callback(response));
            }
        });
    }
}
