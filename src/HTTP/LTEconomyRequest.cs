using System;
using System.Collections.Generic;

namespace HTTP
{
    // One call of the economy service over HTTP: sent through HTTP.Request; when done, `response` holds the answer,
    // or is null and `exception` tells why no answer came. The callback runs on the main thread.
    public class LTEconomyRequest
    {
        public string method;
        public string uri;
        public byte[] bytes;
        public Response response;
        public Exception exception;
        public LTEconomyRequestState state = LTEconomyRequestState.Waiting;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public LTEconomyRequest(string method, string uri, byte[] bytes)
        {
            this.method = method;
            this.uri = uri;
            this.bytes = bytes;
        }

        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        public void Send(Action<LTEconomyRequest> callback)
        {
            Request request;
            try
            {
                request = new Request(method, uri, bytes);
            }
            catch (Exception e)
            {
                // A malformed address: done at once, without an answer.
                exception = e;
                state = LTEconomyRequestState.Done;
                callback(this);
                return;
            }
            foreach (KeyValuePair<string, string> h in headers)
            {
                request.AddHeader(h.Key, h.Value);
            }
            state = LTEconomyRequestState.Reading;
            request.Send(r =>
            {
                response = r.response;
                exception = r.exception ?? (r.response == null ? new Exception("No answer from " + uri) : null);
                state = LTEconomyRequestState.Done;
                callback(this);
            });
        }
    }
}
