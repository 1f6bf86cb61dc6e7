// Stand-in for the game server: the web side, /BearFarm/Bear?logic=... answered from the server's state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;

namespace GameServer
{
    public class HttpApi
    {
        private readonly ServerState state;
        private readonly LocalServer server;
        private readonly Dictionary<long, List<Dictionary<string, object>>> stalls = new Dictionary<long, List<Dictionary<string, object>>>();

        public HttpApi(ServerState state, LocalServer server)
        {
            this.state = state;
            this.server = server;
        }

        private class Answer
        {
            public int Status = 200;
            public byte[] Body = new byte[0];
            public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        public void Serve(HttpListenerContext ctx)
        {
            Answer a;
            try
            {
                byte[] body;
                NameValueCollection p = ReadParams(ctx.Request, out body);
                if (!ctx.Request.Url.AbsolutePath.EndsWith("/BearFarm/Bear"))
                {
                    a = Text("not found", 404);
                }
                else
                {
                    lock (state) a = Handle(p, body);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("GameServer: web request failed: " + e.Message);
                a = Text(e.Message, 500);
            }
            try
            {
                ctx.Response.StatusCode = a.Status;
                foreach (KeyValuePair<string, string> h in a.Headers) ctx.Response.AddHeader(h.Key, h.Value);
                ctx.Response.ContentLength64 = a.Body.Length;
                ctx.Response.OutputStream.Write(a.Body, 0, a.Body.Length);
                ctx.Response.Close();
            }
            catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException || e is InvalidOperationException)
            {
                // the server was stopped or the client went away meanwhile
            }
        }

        // Query and form fields; a field named "setName,String" is kept as "setName". A body that is no form (a save blob) is
        // handed on as it is.
        private static NameValueCollection ReadParams(HttpListenerRequest req, out byte[] body)
        {
            NameValueCollection result = new NameValueCollection();
            Add(result, HttpUtility.ParseQueryString(req.Url.Query));
            body = null;
            if (!req.HasEntityBody) return result;
            using (MemoryStream ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string type = req.ContentType ?? "";
            if (type.StartsWith("application/octet-stream")) return result;
            int b = type.IndexOf("boundary=", StringComparison.Ordinal);
            if (b < 0)
            {
                Add(result, HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body)));
                return result;
            }
            string boundary = "--" + type.Substring(b + 9).Trim('"');
            string text = Encoding.UTF8.GetString(body);
            foreach (string part in text.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int head = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                Match n = Regex.Match(head < 0 ? "" : part.Substring(0, head), "name=\"?([^\";\r\n]+)");
                if (!n.Success) continue;
                string name = n.Groups[1].Value;
                string value = part.Substring(head + 4);
                if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
                result[name.Split(',')[0]] = value;
            }
            return result;
        }

        private static void Add(NameValueCollection to, NameValueCollection from)
        {
            foreach (string key in from.AllKeys)
            {
                if (key != null) to[key.Split(',')[0]] = from[key];
            }
        }

        private static Answer Text(string s, int status = 200)
        {
            return new Answer { Status = status, Body = Encoding.UTF8.GetBytes(s) };
        }

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private static Answer Json(object o)
        {
            return Text(JsonSerializer.Serialize(o, JsonOptions));
        }

        private static Answer Error(string message)
        {
            return Json(new Dictionary<string, object> { { "error", message } });
        }

        private static long Long(NameValueCollection p, string key)
        {
            long v;
            return long.TryParse(p[key], out v) ? v : 0;
        }

        private static int Int(NameValueCollection p, string key)
        {
            int v;
            return int.TryParse(p[key], out v) ? v : 0;
        }

        // A player as lists show them; the farm level is the one that the player's log last told, at least the first (as the
        // game counts it, SVLevelManager.CurLevel).
        public Dictionary<string, object> Info(Player p)
        {
            return new Dictionary<string, object>
            {
                { "id", p.Id.ToString() }, { "name", p.Name }, { "sex", p.Sex }, { "face", p.Face }, { "faceType", p.FaceType },
                { "level", Math.Max(1, p.FarmLevel) }, { "vip", p.Vip }, { "birthday", p.Birthday }, { "isNpc", false },
                { "online", server.IsOnline(p.Id) },
            };
        }

        private Answer Handle(NameValueCollection p, byte[] body)
        {
            string logic = p["logic"] ?? "";
            Player me = state.Find(Long(p, "uid") != 0 ? Long(p, "uid") : Long(p, "id"));
            switch (logic)
            {
                case "Regist":
                {
                    Player reg = state.Register(p["setUid"] ?? "");
                    reg.Uuid = p["setUuid"] ?? reg.Uuid;
                    reg.Name = p["setName"] ?? reg.Name;
                    reg.Sex = Int(p, "setSex");
                    reg.Face = Int(p, "setFace");
                    reg.FaceType = Int(p, "setFaceType");
                    reg.AgeGroup = Int(p, "setAgeGroup");
                    reg.ChannelId = p["setChannelId"] ?? reg.ChannelId;
                    return Text(reg.Id.ToString());
                }
                case "Change":
                {
                    Player ch = state.Find(Long(p, "setId"));
                    if (ch == null) return Text("0");
                    ch.Name = p["setName"] ?? ch.Name;
                    ch.Face = Int(p, "setFace");
                    ch.FaceType = Int(p, "setFaceType");
                    return Text(ch.Id.ToString());
                }
                case "Heart":
                    return Text("1");
                case "LoadHotsellsFile":
                    return server.HotsellsXml == null ? Text("no hot-sell file", 404) : Text(server.HotsellsXml);
                case "TreeStatus":
                {
                    Player owner = state.Find(Long(p, "id"));
                    return owner == null ? Json(new Dictionary<string, object> { { "status", 0 }, { "message", "no such player" } }) : TreeAnswer(owner, null);
                }
            }
            if (me == null)
            {
                return Error("未登录");
            }
            switch (logic)
            {
                case "LoginAfter":
                    return Text("1,1");
                case "Log":
                    me.FarmLevel = Int(p, "level");
                    me.Logs.Add(p["info"] ?? "");
                    return Text("ok");
                case "Rename":
                    if (p["name"] != null) me.Name = p["name"];
                    if (p["ageGroup"] != null) me.AgeGroup = Int(p, "ageGroup");
                    if (p["face"] != null) me.Face = Int(p, "face");
                    return Json(Info(me));
                case "Vip":
                    me.Vip = Int(p, "vip");
                    return Text("ok");
                case "RewardGet":
                    return me.Rewards.Add(p["value"] ?? "") ? Text("ok") : Error("已经领取过了");
                case "Sign":
                {
                    List<object> rewards = new List<object>();
                    for (int day = 1; day <= 7; day++)
                    {
                        rewards.Add(new Dictionary<string, object>
                        {
                            { "awardtype1", "coin" }, { "num1", 100 * day }, { "awardtype2", "key" }, { "num2", day == 7 ? 5 : 0 },
                        });
                    }
                    return Json(new Dictionary<string, object> { { "time", DateTime.Now.ToString("yyyy-MM-dd") }, { "reward", rewards } });
                }
                case "Friend":
                    return Friend(me, Int(p, "type"), state.Find(Long(p, "fid")));
                case "InvitationFriend":
                    return Json((p["ids"] ?? "").Split(',').Select(s => { long v; return long.TryParse(s, out v) ? state.Find(v) : null; })
                        .Where(f => f != null).Select(Info).ToList());
                case "Access":
                {
                    Player host = state.Find(Long(p, "fid"));
                    Answer a = new Answer();
                    if (host != null && host.Record != null)
                    {
                        a.Body = host.Record;
                        a.Headers["memoryLen"] = host.Record.Length.ToString();
                    }
                    return a;
                }
                case "TreePlant":
                {
                    string err = state.Plant(me, Int(p, "bearLevel"), Int(p, "motion"), Int(p, "guangLevel"));
                    return err != null ? TreeError(err) : TreeAnswer(me, new Dictionary<string, object> { { "rate", me.Tree.Rate } });
                }
                case "TreeHarvest":
                {
                    int got = state.Harvest(me);
                    return got < 0 ? TreeError("摇钱树还没有成熟") : TreeAnswer(me, new Dictionary<string, object> { { "money", got } });
                }
                case "TreeSteal":
                {
                    Player owner = state.Find(Long(p, "fid"));
                    int money = owner == null ? 0 : state.Steal(me, owner, Int(p, "bearLvel"));
                    return money == 0 ? TreeError("没有可以摘的") : TreeAnswer(owner, new Dictionary<string, object> { { "money", money }, { "rate", owner.Tree.Rate } });
                }
                case "Shop":
                    return Shop(me, Int(p, "type"), p);
            }
            return Social(me, logic, p, body) ?? Text("unknown logic " + logic, 404);
        }

        private Answer Friend(Player me, int type, Player other)
        {
            switch (type)
            {
                case 1:
                    if (other == null) return Error("没有这个玩家");
                    string err = state.AddFriend(me, other);
                    return err == null ? Json(Info(other)) : Error(err);
                case 2:
                {
                    List<Player> friends = me.Friends.Select(state.Find).Where(f => f != null).ToList();
                    return Json(new Dictionary<string, object>
                    {
                        { "curNum", friends.Count.ToString() }, { "maxNum", ServerState.FriendLimit.ToString() },
                        { "canSteal", friends.Where(f => state.CanSteal(me, f)).Select(f => f.Id).ToList() },
                        { "userList", friends.Select(Info).ToList() },
                    });
                }
                case 3:
                    return other == null ? Error("没有这个玩家") : Json(Info(other));
                case 4:
                    if (other == null || !state.AreFriends(me, other.Id)) return Error("不是好友");
                    state.DeleteFriend(me, other.Id);
                    return Json(new Dictionary<string, object>());
            }
            return Error("unknown type");
        }

        // The player's save, friends' help on the player's mills since last asked, and the rank boards.
        private Answer Social(Player me, string logic, NameValueCollection p, byte[] body)
        {
            switch (logic)
            {
                case "UserBlob":                   // the player's save ("MarketRecord"), for friends' visits
                    if (body != null && body.Length > 0) me.Record = body;
                    return Text("ok");
                case "StealHelp":
                {
                    List<object> helpers = me.Helps.GroupBy(h => h.From).Where(g => state.Find(g.Key) != null).Select(g =>
                    {
                        Dictionary<string, object> d = Info(state.Find(g.Key));
                        d["stealers"] = g.Select(h => new Dictionary<string, object> { { "buildKey", h.BuildKey }, { "num", h.Num } }).ToList();
                        return (object)d;
                    }).ToList();
                    me.Helps.Clear();
                    return Json(helpers);
                }
                case "SetRanksT":
                    me.Ranks[p["type"] ?? ""] = Long(p, "score");
                    return Json(new Dictionary<string, object> { { "status", 1 } });
                case "GetRanksT":
                {
                    string board = p["type"] ?? "";
                    List<Player> ranked = state.Players.Values.Where(o => o.Ranks.ContainsKey(board)).OrderByDescending(o => o.Ranks[board]).ToList();
                    Func<Player, Dictionary<string, object>> row = o => new Dictionary<string, object>
                    {
                        { "rank", ranked.IndexOf(o) + 1 }, { "uid", o.Id }, { "nickname", o.Name }, { "score", o.Ranks.GetValueOrDefault(board) },
                    };
                    Dictionary<string, object> mine = row(me);
                    if (!ranked.Contains(me)) mine["rank"] = -1;
                    return Json(new Dictionary<string, object> { { "status", 1 }, { "myRank", mine }, { "data", ranked.Take(Int(p, "limit")).Select(row).ToList() } });
                }
            }
            return null;
        }

        private static Answer TreeError(string message)
        {
            return Json(new Dictionary<string, object> { { "status", 0 }, { "message", message } });
        }

        private Answer TreeAnswer(Player owner, Dictionary<string, object> extra)
        {
            MoneyTree t = state.Tree(owner);
            Dictionary<string, object> tree = new Dictionary<string, object>
            {
                { "level", t.Level }, { "joyId", owner.Id }, { "time", t.Status == 1 ? Math.Max(0, t.RipeAt - ServerState.NowMs()) : 0 },
                { "output", t.Output }, { "stealCount", t.StealCount }, { "defCount", t.DefCount }, { "plus", t.Plus },
                { "left", t.Left }, { "status", t.Status }, { "guangLevel", t.GuangLevel },
            };
            Dictionary<string, object> result = extra ?? new Dictionary<string, object>();
            result["status"] = 1;
            result["tree"] = tree;
            return Json(result);
        }

        // Trading stalls: six cells a player, the last two locked until rented.
        private List<Dictionary<string, object>> Stall(Player p)
        {
            List<Dictionary<string, object>> cells;
            if (!stalls.TryGetValue(p.Id, out cells))
            {
                cells = new List<Dictionary<string, object>>();
                for (int i = 0; i < 6; i++)
                {
                    cells.Add(new Dictionary<string, object>
                    {
                        { "id", p.Id + "_" + i }, { "index", i }, { "status", i < 4 ? 0 : 2 }, { "seller", p.Id.ToString() },
                        { "itemId", null }, { "amount", 0 }, { "price", 0 }, { "costItem", "coin" }, { "buyer", "" }, { "createdAt", 0L },
                    });
                }
                stalls[p.Id] = cells;
            }
            return cells;
        }

        private Dictionary<string, object> Seller(Player p)
        {
            Dictionary<string, object> d = Info(p);
            d["cells"] = Stall(p).Where(c => (int)c["status"] == 3).ToList();
            return d;
        }

        private Answer Shop(Player me, int type, NameValueCollection p)
        {
            int index = Int(p, "index");
            switch (type)
            {
                case 0:                            // own stall
                    return Json(new Dictionary<string, object> { { "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() }, { "cells", Stall(me) } });
                case 1:                            // put an offer on sale
                {
                    Dictionary<string, string> offer = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(p["json"] ?? "{}")
                        .ToDictionary(kv => kv.Key, kv => kv.Value.ToString());
                    Func<string, int> num = k => { int v; return int.TryParse(offer.GetValueOrDefault(k), out v) ? v : 0; };
                    int at = num("index");
                    if (at < 0 || at >= 6 || (int)Stall(me)[at]["status"] != 0) return Text("0");
                    Dictionary<string, object> cell = Stall(me)[at];
                    cell["itemId"] = offer.GetValueOrDefault("itemId");
                    cell["amount"] = num("amount");
                    cell["price"] = num("price");
                    cell["costItem"] = string.IsNullOrEmpty(offer.GetValueOrDefault("costItem")) ? "coin" : offer["costItem"];
                    cell["status"] = 3;
                    cell["createdAt"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    return Text("1");
                }
                case 2:                            // the world's stalls
                    return Json(state.Players.Values.Where(o => o != me && Stall(o).Any(c => (int)c["status"] == 3)).Select(Seller).ToList());
                case 3:                            // the friends' stalls
                    return Json(me.Friends.Select(state.Find).Where(o => o != null).Select(Seller).ToList());
                case 4:                            // rent a locked cell
                {
                    if (index < 0 || index >= 6 || (int)Stall(me)[index]["status"] != 2) return Text("locked", 409);
                    Stall(me)[index]["status"] = 0;
                    return Json(Stall(me)[index]);
                }
                case 5:                            // buy an offer
                {
                    Player seller = state.Find(Long(p, "seller"));
                    if (seller == null || seller == me || index < 0 || index >= 6) return Error("没有这个摊位");
                    Dictionary<string, object> cell = Stall(seller)[index];
                    if ((int)cell["status"] != 3) return Error("已经卖掉了");
                    cell["status"] = 1;
                    cell["buyer"] = me.Id.ToString();
                    return Json(cell);
                }
                case 6:                            // take the takings of a sold cell
                {
                    if (index < 0 || index >= 6 || (int)Stall(me)[index]["status"] != 1) return Text("not sold");
                    Stall(me)[index]["status"] = 0;
                    Stall(me)[index]["buyer"] = "";
                    return Text("success");
                }
                case 8:                            // one player's stall
                {
                    Player other = state.Find(Long(p, "fId"));
                    return Json(other == null ? new List<Dictionary<string, object>>() : Stall(other));
                }
            }
            return Json(new List<object>());
        }
    }
}
