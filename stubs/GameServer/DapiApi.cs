// Stand-in for the game server: the publisher's API (/dapi), the Guilds ops that the alliances send, from an in-memory guild list,
// the LeaderboardsV2 ops of the event leaderboards, from in-memory scores, and the economy service's VirtualGoods and
// InAppPurchase ops, from in-memory accounts.
// The player of a call is the session's zid.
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
        // Each guild's members and the players asking to join it: player id -> roles.
        public readonly Dictionary<string, Dictionary<string, List<string>>> Members = new Dictionary<string, Dictionary<string, List<string>>>();
        public readonly Dictionary<string, List<string>> Pending = new Dictionary<string, List<string>>();
        // Each player's currencies (stars, knights donated); a guild's are its members' summed.
        public readonly Dictionary<string, Dictionary<string, long>> Currencies = new Dictionary<string, Dictionary<string, long>>();
        private int nextId = 1;
        // Each event leaderboard ("key/tier"): player id -> its score and the extra data sent with it.
        public readonly Dictionary<string, Dictionary<string, KeyValuePair<long, string>>> Scores = new Dictionary<string, Dictionary<string, KeyValuePair<long, string>>>();

        // The economy service's account of each player (the call's userId): balances and goods, the real-money purchases
        // that the stores reported paid for the player (listed until the game has finished them) and the failures that the
        // game recorded (their SKUs).
        public class EconomyAccount
        {
            public readonly Dictionary<string, long> Balances = new Dictionary<string, long>();
            public readonly Dictionary<string, long> Goods = new Dictionary<string, long>();
            public readonly List<Dictionary<string, object>> Purchases = new List<Dictionary<string, object>>();
            public readonly HashSet<string> Finished = new HashSet<string>();
            public readonly List<string> Failed = new List<string>();
        }
        public readonly Dictionary<string, EconomyAccount> Economy = new Dictionary<string, EconomyAccount>();

        public EconomyAccount EconomyOf(string player)
        {
            lock (Guilds)
            {
                if (!Economy.ContainsKey(player)) Economy[player] = new EconomyAccount();
                return Economy[player];
            }
        }

        // A purchase of the item of this SKU that the store reported paid for the player (on any of their devices).
        public void Purchased(string player, string sku)
        {
            EconomyAccount account = EconomyOf(player);
            lock (Guilds) account.Purchases.Add(new Dictionary<string, object>
            {
                { "transactionIdentifier", Guid.NewGuid().ToString() }, { "itemSku", sku }, { "quantity", 1 },
                { "timestamp", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") },
            });
        }

        public void Serve(HttpListenerContext ctx)
        {
            string answer;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JsonElement req = JsonDocument.Parse(body).RootElement;
                // Written out under the lock: the guilds it holds change with the next call.
                lock (Guilds) answer = JsonSerializer.Serialize(Handle(req.GetProperty("method").GetString(), req.GetProperty("args"), Str(req, "zid")));
            }
            catch (Exception e)
            {
                answer = JsonSerializer.Serialize(Error("CLIENT_CLIENT_ERROR", e.Message));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            try
            {
                ctx.Response.ContentType = "application/json";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }   // the server was stopped or the client went away meanwhile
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

        private Dictionary<string, object> Find(string id)
        {
            return Guilds.FirstOrDefault(g => (string)g["guildId"] == id);
        }

        private Dictionary<string, object> GuildOf(string player)
        {
            return Guilds.FirstOrDefault(g => Members[(string)g["guildId"]].ContainsKey(player));
        }

        // A guild with its members, as "get" and "startPlayer" give it.
        private Dictionary<string, object> Full(Dictionary<string, object> guild)
        {
            Dictionary<string, List<string>> members = Members[(string)guild["guildId"]];
            guild["memberCount"] = members.Count;
            guild["currencies"] = members.Keys.Where(Currencies.ContainsKey).SelectMany(p => Currencies[p])
                .GroupBy(c => c.Key).ToDictionary(c => c.Key, c => c.Sum(x => x.Value));
            return new Dictionary<string, object>
            {
                { "guild", guild },
                { "members", members.Select(m => new Dictionary<string, object> { { "playerId", m.Key }, { "roles", m.Value } }).ToList() },
            };
        }

        private object Handle(string method, JsonElement args, string zid)
        {
            string player = Str(args, "playerId") == "" ? zid : Str(args, "playerId");
            Dictionary<string, object> mine = GuildOf(zid), guild = Find(Str(args, "guildId"));
            switch (method)
            {
                case "Guilds.create":
                {
                    string name = Str(args, "name");
                    if (name == "" || Guilds.Any(g => (string)g["name"] == name)) return Error("GUILD_NAME_TAKEN", "name taken");
                    if (mine != null) return Error("CLIENT_CLIENT_ERROR", "already in a guild");
                    JsonElement m;
                    Dictionary<string, object> made = new Dictionary<string, object>
                    {
                        { "guildId", "g" + nextId++ }, { "name", name }, { "description", Str(args, "description") },
                        { "inviteStatus", Str(args, "inviteStatus") }, { "memberCount", 1 },
                        { "meta", args.TryGetProperty("meta", out m) ? JsonSerializer.Deserialize<Dictionary<string, object>>(m.GetRawText()) : new Dictionary<string, object>() },
                    };
                    Guilds.Add(made);
                    Members[(string)made["guildId"]] = new Dictionary<string, List<string>> { { zid, new List<string> { "CREATOR", "LEADER", "MEMBER" } } };
                    Pending[(string)made["guildId"]] = new List<string>();
                    return Data(Full(made));
                }
                case "Guilds.getPlayer":
                    return Data(new Dictionary<string, object> { { "guilds", Guilds.Where(g => Members[(string)g["guildId"]].ContainsKey(player))
                        .Select(g => new Dictionary<string, object> { { "guildId", g["guildId"] }, { "roles", Members[(string)g["guildId"]][player] } }).ToList() } });
                case "Guilds.startPlayer":
                    return GuildOf(player) == null ? Error("NotInGuild", "not in a guild") : Data(new Dictionary<string, object> { { "fullGuild", Full(GuildOf(player)) } });
                case "Guilds.putPlayerCurrencies":
                    if (!Currencies.ContainsKey(player)) Currencies[player] = new Dictionary<string, long>();
                    foreach (JsonProperty c in args.GetProperty("currencies").EnumerateObject()) Currencies[player][c.Name] = c.Value.GetInt64();
                    return Data(Currencies[player]);
                case "Guilds.search":
                    return Data(new Dictionary<string, object> { { "resultSet", Search(args) } });
            }
            if (method.StartsWith("LeaderboardsV2.")) return Leaderboard(method.Substring(15), args, zid);
            if (method.StartsWith("VirtualGoods.") || method.StartsWith("InAppPurchase.")) return EconomyCall(method, args);
            if (!method.StartsWith("Guilds.")) return Error("SERVER_SERVICE_UNAVAILABLE", "unknown method " + method);
            if (guild == null) return Error("GUILD_NOT_FOUND", "no such guild");
            Dictionary<string, object> meta = (Dictionary<string, object>)guild["meta"];
            string gid = (string)guild["guildId"];
            switch (method)
            {
                case "Guilds.get":
                    return Data(Full(guild));
                case "Guilds.getMeta":
                    return Data(args.GetProperty("keys").EnumerateArray().Select(k => k.GetString()).Where(meta.ContainsKey).ToDictionary(k => k, k => meta[k]));
                case "Guilds.putMetaGroup":
                {
                    object old;
                    Dictionary<string, object> group = meta.TryGetValue(Str(args, "group"), out old) ? JsonSerializer.Deserialize<Dictionary<string, object>>(JsonSerializer.Serialize(old)) : new Dictionary<string, object>();
                    foreach (JsonProperty v in args.GetProperty("values").EnumerateObject()) group[v.Name] = v.Value;
                    meta[Str(args, "group")] = group;
                    return Data(group);
                }
                case "Guilds.getPending":
                    return Data(new Dictionary<string, object> { { "users", Pending[gid].Select(p => new Dictionary<string, object> { { "playerId", p } }).ToList() } });
                case "Guilds.postPending":
                    // Oneself: joins an open guild at once, else asks; a leader for someone asking: lets them in.
                    if (player == zid ? mine != null : mine != guild || !Members[gid][zid].Contains("LEADER") || !Pending[gid].Contains(player))
                        return Error("CLIENT_CLIENT_ERROR", "not allowed");
                    if (player == zid && (string)guild["inviteStatus"] != "OPEN") Pending[gid].Add(zid);
                    else
                    {
                        Pending[gid].Remove(player);
                        Members[gid][player] = new List<string> { "MEMBER" };
                    }
                    return Data(Full(guild));
            }
            return Error("SERVER_SERVICE_UNAVAILABLE", "unknown method " + method);
        }

        // A leaderboard's rows, best first: playerId, score, rank (0-based), extra.
        private object Leaderboard(string op, JsonElement args, string zid)
        {
            if (zid == "") return Error("CLIENT_AUTH_ERROR", "no session");
            string key = Str(args, "leaderboard") + "/" + Str(args, "tier");
            if (!Scores.ContainsKey(key)) Scores[key] = new Dictionary<string, KeyValuePair<long, string>>();
            Dictionary<string, KeyValuePair<long, string>> board = Scores[key];
            List<Dictionary<string, object>> rows = board.OrderByDescending(p => p.Value.Key).Select((p, i) => new Dictionary<string, object>
                { { "playerId", p.Key }, { "score", p.Value.Key }, { "rank", i }, { "extra", p.Value.Value } }).ToList();
            switch (op)
            {
                case "setScore":
                    board[zid] = new KeyValuePair<long, string>(args.GetProperty("score").GetInt64(), Str(args, "extra"));
                    return Data(true);
                case "getCardinality":
                    return Data(board.Count);
                case "getPlayer":
                    return board.ContainsKey(zid) ? Data(rows.First(r => (string)r["playerId"] == zid)) : Error("NOT_FOUND", "no score");
                case "getScoreboard":
                    return Data(rows);
                case "getScores":
                    HashSet<string> ids = new HashSet<string>(args.GetProperty("playerIds").EnumerateArray().Select(x => x.ToString()));
                    return Data(rows.Where(r => ids.Contains((string)r["playerId"])).ToList());
            }
            return Error("SERVER_SERVICE_UNAVAILABLE", "unknown method LeaderboardsV2." + op);
        }

        private object EconomyCall(string method, JsonElement args)
        {
            EconomyAccount account = EconomyOf(Str(args, "userId"));
            JsonElement purchase;
            args.TryGetProperty("purchase", out purchase);
            switch (method)
            {
                case "VirtualGoods.getStartupData":
                case "VirtualGoods.getUserState":
                    return Data(new Dictionary<string, object> { { "player", Signed(account) } });
                case "InAppPurchase.getTransactionHistory":
                    return Data(new Dictionary<string, object> { { "transactions", account.Purchases.Where(p => !account.Finished.Contains((string)p["transactionIdentifier"])).ToList() } });
                case "InAppPurchase.recordFailure":
                    account.Failed.Add(Str(purchase, "sku"));
                    return Data(new Dictionary<string, object>());
                case "InAppPurchase.finish":
                    account.Finished.Add(Str(purchase, "transaction_identifier"));
                    return Data(new Dictionary<string, object>());
            }
            return Error("SERVER_SERVICE_UNAVAILABLE", "unknown method " + method);
        }

        // The player data as the service signs it: the lowercase hex SHA-256 of "code=amount" of the balances, then of the
        // goods, each sorted by code, joined by ";".
        private static Dictionary<string, object> Signed(EconomyAccount account)
        {
            string text = string.Join(";", account.Balances.OrderBy(b => b.Key, StringComparer.Ordinal).Concat(account.Goods.OrderBy(g => g.Key, StringComparer.Ordinal))
                .Select(a => a.Key + "=" + a.Value));
            string signature = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
            return new Dictionary<string, object> { { "balances", account.Balances }, { "goods", account.Goods }, { "signature", signature } };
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
