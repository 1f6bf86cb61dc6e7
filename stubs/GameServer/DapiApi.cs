// Stand-in for the game server: the publisher's API (/dapi), the Guilds ops that the alliances send, from an in-memory guild list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public class DapiApi
    {
        // Each guild as the guild service describes it: guildId, name, description, inviteStatus, memberCount, meta.
        public readonly List<Dictionary<string, object>> Guilds = new List<Dictionary<string, object>>();
        private int nextId = 1;

        public void Serve(HttpListenerContext ctx)
        {
            object answer;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JsonElement req = JsonDocument.Parse(body).RootElement;
                lock (Guilds) answer = Handle(req.GetProperty("method").GetString(), req.GetProperty("args"));
            }
            catch (Exception e)
            {
                answer = Error("CLIENT_CLIENT_ERROR", e.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private static Dictionary<string, object> Error(string code, string message)
        {
            return new Dictionary<string, object> { { "error", code }, { "message", message } };
        }

        private static object Data(object data)
        {
            return new Dictionary<string, object> { { "data", data } };
        }

        private static string Str(JsonElement args, string key)
        {
            JsonElement v;
            return args.TryGetProperty(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        }

        private object Handle(string method, JsonElement args)
        {
            switch (method)
            {
                case "Guilds.create":
                {
                    string name = Str(args, "name");
                    if (name == "" || Guilds.Any(g => (string)g["name"] == name)) return Error("GUILD_NAME_TAKEN", "name taken");
                    JsonElement meta;
                    Dictionary<string, object> guild = new Dictionary<string, object>
                    {
                        { "guildId", "g" + nextId++ }, { "name", name }, { "description", Str(args, "description") },
                        { "inviteStatus", Str(args, "inviteStatus") }, { "memberCount", 1 },
                        { "meta", args.TryGetProperty("meta", out meta) ? JsonSerializer.Deserialize<Dictionary<string, object>>(meta.GetRawText()) : new Dictionary<string, object>() },
                    };
                    Guilds.Add(guild);
                    return Data(new Dictionary<string, object> { { "guild", guild } });
                }
                case "Guilds.get":
                {
                    string id = Str(args, "guildId");
                    Dictionary<string, object> guild = Guilds.FirstOrDefault(g => (string)g["guildId"] == id);
                    return guild == null ? Error("GUILD_NOT_FOUND", "no such guild") : Data(new Dictionary<string, object> { { "guild", guild } });
                }
                case "Guilds.search":
                    return Data(new Dictionary<string, object> { { "resultSet", Search(args) } });
            }
            return Error("SERVER_SERVICE_UNAVAILABLE", "unknown method " + method);
        }

        // By name ("*" with prefix match: every guild), then the numeric ranges on memberCount or a meta value.
        private List<Dictionary<string, object>> Search(JsonElement args)
        {
            string name = Str(args, "name");
            JsonElement v;
            bool prefix = args.TryGetProperty("namePrefixMatch", out v) && v.ValueKind == JsonValueKind.True;
            IEnumerable<Dictionary<string, object>> found = Guilds.Where(g => prefix
                ? name == "*" || ((string)g["name"]).StartsWith(name, StringComparison.OrdinalIgnoreCase)
                : string.Equals((string)g["name"], name, StringComparison.OrdinalIgnoreCase));
            if (args.TryGetProperty("customRanges", out v))
            {
                foreach (JsonProperty range in v.EnumerateObject())
                {
                    double min = range.Value.GetProperty("min").GetDouble(), max = range.Value.GetProperty("max").GetDouble();
                    found = found.Where(g => { double x = Number(g, range.Name); return x >= min && x <= max; }).ToList();
                }
            }
            int limit = args.TryGetProperty("limit", out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 20;
            return found.Take(limit).ToList();
        }

        private static double Number(Dictionary<string, object> guild, string key)
        {
            object x;
            if (!guild.TryGetValue(key, out x) && !((Dictionary<string, object>)guild["meta"]).TryGetValue(key, out x)) return 0;
            double d;
            return double.TryParse(x is JsonElement e ? e.GetRawText() : Convert.ToString(x, System.Globalization.CultureInfo.InvariantCulture),
                System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0;
        }
    }
}
