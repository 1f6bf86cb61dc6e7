// Stand-in for UnityEngine.WWW / WWWForm: requests go through HttpClient (or the file system for local paths); a WWW is a yield instruction done when the answer is in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed partial class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----UnityForm" + Guid.NewGuid().ToString("N");
        bool binary;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { fields.Add((fieldName, e.GetBytes(value ?? ""), null, null)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            binary = true;
            fields.Add((fieldName, contents ?? new byte[0], string.IsNullOrEmpty(fileName) ? fieldName + ".dat" : fileName, mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", binary ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                if (!binary)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.data)))));
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    W("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
                    if (f.fileName != null) W("; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime);
                    else W("\r\nContent-Type: text/plain; charset=\"utf-8\"");
                    W("\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    public partial class AssetBundle : Object
    {
        public Object mainAsset { get; set; }
        // The bundle's asset of that name (a stand-in bundle holds only its main asset), or null.
        public Object LoadAsset(string name) { return mainAsset != null && mainAsset.name == name ? mainAsset : null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public partial class WWW : IDisposable
    {
        internal static int inFlight;
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] result = new byte[0];
        string err;
        Texture2D tex;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Interlocked.Increment(ref inFlight);
            task = Task.Run(async () => { try { await Fetch(url, postData, headers); } finally { Interlocked.Decrement(ref inFlight); } });
        }

        async Task Fetch(string address, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (!address.Contains("://") || address.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    var path = address.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(address).LocalPath : address;
                    if (File.Exists(path)) result = File.ReadAllBytes(path); else err = "Couldn't open file " + path;
                    return;
                }
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address);
                string contentType = null;
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
                }
                using (var resp = await client.SendAsync(req).ConfigureAwait(false))
                {
                    result = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e) { err = e.InnerException?.Message ?? e.Message; }
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? err : null; } }
        public byte[] bytes { get { return isDone ? result : new byte[0]; } }
        public string text { get { return isDone ? Encoding.UTF8.GetString(result) : ""; } }
        public AssetBundle assetBundle { get { return null; } }
        public Texture2D texture
        {
            get
            {
                if (tex == null) { tex = new Texture2D(); if (isDone) tex.LoadImage(result); }
                return tex;
            }
        }
        public void Dispose() { }

        public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}
