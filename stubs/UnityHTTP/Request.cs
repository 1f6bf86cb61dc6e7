// Stand-in for UnityHTTP's HTTP.Request: one web request sent through HttpClient, its callback run on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
    public class Request
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public string method;
        public Uri uri;
        public byte[] bytes;
        public Response response;
        public Exception exception;
        public bool isDone;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public Request(string method, string uri)
        {
            this.method = method;
            this.uri = new Uri(uri);
        }

        public Request(string method, string uri, byte[] bytes) : this(method, uri)
        {
            this.bytes = bytes;
        }

        // A POST of the form's fields.
        public Request(string uri, WWWForm form) : this("POST", uri, form.data)
        {
            foreach (KeyValuePair<string, string> h in form.headers)
            {
                AddHeader(h.Key, h.Value);
            }
        }

        public void AddHeader(string name, string value)
        {
            headers[name] = value;
        }

        public string GetHeader(string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : null;
        }

        // Sends in the background; the callback (if any) gets this request, with response or exception, on the main thread.
        public void Send(Action<Request> callback = null)
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), uri);
                    string contentType = null;
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    if (bytes != null)
                    {
                        msg.Content = new ByteArrayContent(bytes);
                        msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/octet-stream");
                    }
                    using (HttpResponseMessage r = await client.SendAsync(msg).ConfigureAwait(false))
                    {
                        Response res = new Response();
                        res.status = (int)r.StatusCode;
                        res.message = r.ReasonPhrase;
                        res.Bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in r.Headers) res.headers.Add(h.Key, h.Value);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in r.Content.Headers) res.headers.Add(h.Key, h.Value);
                        response = res;
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                }
                isDone = true;
                if (callback != null)
                {
                    EngineLoop.Post(() => callback(this));
                }
            });
        }
    }

    public class Response
    {
        public int status = 200;
        public string message = "";
        public byte[] Bytes = new byte[0];
        public readonly Headers headers = new Headers();

        public string Text
        {
            get { return Encoding.UTF8.GetString(Bytes); }
        }
    }

    // Response headers by name, case-insensitive.
    public class Headers
    {
        private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public void Add(string name, IEnumerable<string> value)
        {
            List<string> list;
            if (!values.TryGetValue(name, out list))
            {
                values[name] = list = new List<string>();
            }
            list.AddRange(value);
        }

        // The first value of the header, or null.
        public string Get(string name)
        {
            List<string> list;
            return values.TryGetValue(name, out list) && list.Count > 0 ? list[0] : null;
        }
    }
}
