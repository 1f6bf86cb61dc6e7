using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Economy
{
    // Sends one economy-service call over HTTP: a GET carries the payload as query parameters, other methods as a JSON
    // body. The callback gets the finished request; then this call's GameObject goes away.
    public class EconomyHttpCall : MonoBehaviour
    {
        public delegate void LTHttpCallback(HTTP.LTEconomyRequest request);

        public void ZGCall(string url, Dictionary<string, object> payload, Dictionary<string, string> headers, string method, LTHttpCallback callback)
        {
            byte[] body = null;
            if (method == "GET")
            {
                url = WithQuery(url, payload);
            }
            else if (payload != null)
            {
                body = Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(payload));
            }
            HTTP.LTEconomyRequest request = new HTTP.LTEconomyRequest(method, url, body);
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    request.SetHeader(h.Key, h.Value);
                }
            }
            if (body != null && (headers == null || !headers.ContainsKey("content-type")))
            {
                request.SetHeader("content-type", "application/json");
            }
            request.Send(done =>
            {
                if (callback != null)
                {
                    callback(done);
                }
                Destroy(gameObject);
            });
        }

        private static string WithQuery(string url, Dictionary<string, object> payload)
        {
            if (payload == null || payload.Count == 0)
            {
                return url;
            }
            StringBuilder query = new StringBuilder(url);
            char separator = url.Contains("?") ? '&' : '?';
            foreach (KeyValuePair<string, object> p in payload)
            {
                string value = p.Value is string || p.Value == null ? (string)p.Value ?? string.Empty : MiniJSON.Json.Serialize(p.Value);
                query.Append(separator).Append(Uri.EscapeDataString(p.Key)).Append('=').Append(Uri.EscapeDataString(value));
                separator = '&';
            }
            return query.ToString();
        }
    }
}
