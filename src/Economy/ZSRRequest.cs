using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using UnityEngine;

namespace Economy
{
    // A call of the economy's service methods over the publisher's API (DAPI): posts {method, args, sessionToken} as JSON to
    // LTConstants.DapiUrl and hands status, headers and body to the callback on the main thread (status -2: no answer).
    // The body handed on is a JSON string of JSON: the answer's "data", or the whole answer when it is an error
    // ({"error", "message"}: status 400 with the Error-Category and Error-Message headers).
    public class ZSRRequest
    {
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        public string uri;
        public string method;
        public Dictionary<string, object> parameters;
        public string token;
        private IZSRCallback callback;

        // Outcome once answered: the body on success, the error text otherwise.
        public bool Done;
        public bool Succeeded;
        public string Result;

        public static ZSRRequest CreateFromDapiV2(string method, Dictionary<string, object> parameters, string token, IZSRCallback callback)
        {
            return new ZSRRequest
            {
                uri = LTConstants.DapiUrl + "?method=" + Uri.EscapeDataString(method ?? string.Empty),
                method = method,
                parameters = parameters ?? new Dictionary<string, object>(),
                token = token,
                callback = callback ?? new ZSRCallbackImp(),
            };
        }

        public void Send()
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { "method", method },
                { "args", parameters },
                { "sessionToken", token },
            };
            string json = MiniJSON.Json.Serialize(body);
            http.PostAsync(uri, new StringContent(json, Encoding.UTF8, "application/json")).ContinueWith(task =>
            {
                int status;
                string text;
                HTTP.LTEconomyHeaders headers = new HTTP.LTEconomyHeaders();
                try
                {
                    HttpResponseMessage response = task.Result;
                    status = (int)response.StatusCode;
                    text = response.Content.ReadAsStringAsync().Result;
                    Dictionary<string, object> answer = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;
                    if (answer != null && answer.ContainsKey("error"))
                    {
                        status = 400;
                        headers.Add("Error-Category", "400");
                        headers.Add("Error-Message", answer["error"] + ": " + answer["message"]);
                    }
                    text = MiniJSON.Json.Serialize(answer != null && answer.ContainsKey("data") ? MiniJSON.Json.Serialize(answer["data"]) : text);
                }
                catch (Exception e)
                {
                    status = -2;
                    text = (e.InnerException ?? e).Message;
                }
                EngineLoop.Post(() => callback.Handle(status, headers, text, this));
            });
        }

        public void HandleSuccess(string responseBody)
        {
            Done = true;
            Succeeded = true;
            Result = responseBody;
        }

        public void HandleExceptionAsResult(string responseBody)
        {
            Done = true;
            Succeeded = false;
            Result = responseBody;
            EconomyLog.w("ZSRRequest", method + " failed: " + responseBody);
        }
    }
}
