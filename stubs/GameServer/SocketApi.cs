// Stand-in for the game server: the binary socket (login, user info, friends, chat, ranks, parks and cars, employees, families, their chat and red packets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    // One answer on the socket: result byte, message code, then UI modules (each: 50, module code, data).
    public class Lite
    {
        public readonly uint Code;
        public byte Result;
        private readonly List<byte[]> modules = new List<byte[]>();

        public Lite(uint code, byte result = 0)
        {
            Code = code;
            Result = result;
        }

        public Lite Module(int code, Action<Wire> body)
        {
            Wire w = new Wire().Short(50).Short(code);
            body(w);
            modules.Add(w.ToArray());
            return this;
        }

        public byte[] Build()
        {
            Wire w = new Wire().Byte(Result).UInt(Code).Byte(modules.Count);
            foreach (byte[] m in modules) w.Raw(m);
            return w.ToArray();
        }
    }

    public class Session
    {
        public Player Player;
        private readonly NetworkStream stream;
        private readonly object sendLock = new object();

        public Session(NetworkStream stream)
        {
            this.stream = stream;
        }

        public void Send(byte protocol, byte[] payload)
        {
            byte[] frame = new Wire().Int(payload.Length + 1).Byte(protocol).Raw(payload).ToArray();
            lock (sendLock)
            {
                try { stream.Write(frame, 0, frame.Length); } catch (Exception) { }
            }
        }

        public void Send(Lite lite)
        {
            Send(SocketApi.LITE, lite.Build());
        }

        public void Close()
        {
            stream.Close();
        }
    }

    public class SocketApi
    {
        public const byte LOGIN = 1, LITE = 2, MESSAGE = 4;
        public const uint Login = 1704448, EnterServer = 1704454, EnterServerResp = 1704455, Channel = 1704453,
            Verification = 1704449, UserInfo = 1704457, HeartBeat = 268763155, HeartBeatResp = 268763156,
            WorldChatEnter = 656903, WorldChatSend = 656904, PrivateMessage = 656905,
            FamilyCreate = 657409, FamilyJoin = 657410, FamilyLeave = 657411, FamilyList = 657412, FamilyInfo = 657413,
            FamilyChatEnter = 657414, FamilyChatSend = 657415, FamilyRedPackRush = 657416, RankList = 657418, ServerTime = 657430,
            FamilyTask = 657417, FamilyTaskSubmit = 657419;

        private readonly ServerState state;
        private readonly List<Session> sessions = new List<Session>();
        private TcpListener listener;

        public SocketApi(ServerState state)
        {
            this.state = state;
        }

        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread t = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer socket" };
            t.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener.Stop();
            // (a stopped server drops its connections)
            lock (sessions)
            {
                foreach (Session s in sessions) s.Close();
                sessions.Clear();
            }
        }

        public bool IsOnline(long id)
        {
            lock (sessions) return sessions.Any(s => s.Player != null && s.Player.Id == id);
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Thread t = new Thread(() => Serve(client)) { IsBackground = true };
                    t.Start();
                }
            }
            catch (Exception) { }
        }

        private void Serve(TcpClient client)
        {
            Session s = new Session(client.GetStream());
            lock (sessions) sessions.Add(s);
            try
            {
                Stream stream = client.GetStream();
                while (true)
                {
                    int len = new Wire(ReadExact(stream, 4)).Int();
                    Wire r = new Wire(ReadExact(stream, len));
                    r.UInt();                      // module id of the client's server choice
                    uint id = r.UInt();
                    lock (state)
                    {
                        try { Handle(s, id, r); }
                        catch (Exception e) { Console.WriteLine("GameServer: request " + id + " failed: " + e.Message); s.Send(new Lite(id, 1)); }
                    }
                }
            }
            catch (Exception) { }
            lock (sessions) sessions.Remove(s);
            client.Close();
        }

        private static byte[] ReadExact(Stream s, int n)
        {
            byte[] b = new byte[n];
            int got = 0;
            while (got < n)
            {
                int k = s.Read(b, got, n - got);
                if (k <= 0) throw new EndOfStreamException();
                got += k;
            }
            return b;
        }

        // The operator posts a notice: it goes to every player on the socket now, and to each who logs in later.
        public void PostNotice(string text)
        {
            lock (state) state.Notice = text;
            lock (sessions)
            {
                foreach (Session s in sessions.Where(x => x.Player != null)) s.Send(NoticeBanner());
            }
        }

        private Lite NoticeBanner()
        {
            return new Lite(0).Module(755, w => w.Int(state.NoticeSize).Str16(state.Notice).Int(state.NoticePause));
        }

        // The operator awards the rank boards (as RankList ranks them): each scored one's place on it, "board|place", a rank
        // message (FmMessage type 11) to the player now on the socket or at the next login; a family's place goes to all
        // its members, the family members' boards rank within each family.
        public void AwardRanks()
        {
            lock (state)
            {
                List<Family> families = state.Families.Values.Where(f => state.FamilyContribution(f) > 0).OrderByDescending(state.FamilyContribution).ToList();
                for (int i = 0; i < families.Count && i < 50; i++)
                {
                    foreach (Player p in families[i].Members.Select(state.Find).Where(m => m != null)) Award(p, 0, i + 1);
                }
                foreach (Family f in state.Families.Values)
                {
                    Award(f.Members.Select(state.Find).Where(p => p != null), 2);
                    Award(f.Members.Select(state.Find).Where(p => p != null), 3);
                }
                Award(state.Players.Values, 1);
                Award(state.Players.Values, 4);
                Award(state.Players.Values, 5);
            }
        }

        private void Award(IEnumerable<Player> players, int board)
        {
            Func<Player, int> score = BoardScore(board);
            List<Player> ranked = players.Where(p => score(p) > 0).OrderByDescending(score).Take(50).ToList();
            for (int i = 0; i < ranked.Count; i++) Award(ranked[i], board, i + 1);
        }

        private void Award(Player p, int board, int place)
        {
            byte[] msg = new Wire().Long(0).Long(p.Id).Byte(11).Str16(board + "|" + place).ToArray();
            if (IsOnline(p.Id)) SendTo(p.Id, new Lite(0).Module(47, w => w.Raw(msg)));
            else p.PendingMessages.Add(msg);
        }

        private void SendTo(long playerId, Lite lite)
        {
            lock (sessions)
            {
                foreach (Session s in sessions.Where(x => x.Player != null && x.Player.Id == playerId)) s.Send(lite);
            }
        }

        private void Handle(Session s, uint id, Wire r)
        {
            if (id == Login)
            {
                long uid = r.Long();
                string name = r.Str16();
                int level = r.Int();
                string icon = r.Str16();
                Player p = state.Get(uid);
                if (name != "") p.Name = name;
                p.Level = level;
                int face;
                if (int.TryParse(icon, out face)) p.Face = face;
                p.Logins++;
                Console.WriteLine("GameServer: socket login of player " + uid + " (" + p.Logins + ")");
                s.Player = p;
                p.LoginAt = ServerState.NowMs();
                s.Send(LOGIN, new byte[] { 0 });
                foreach (byte[] msg in p.PendingMessages) s.Send(new Lite(0).Module(47, w => w.Raw(msg)));
                p.PendingMessages.Clear();
                if (state.Notice != null) s.Send(NoticeBanner());
                return;
            }
            Player me = s.Player;
            if (me == null)
            {
                s.Send(new Lite(id, 1));
                return;
            }
            Lite answer = new Lite(id);
            switch (id)
            {
                case EnterServer:
                    me.Language = r.Str16();
                    int fresh = r.Byte();
                    answer = new Lite(EnterServerResp);
                    answer.Module(90, w => w.Byte(1).Byte(1).Byte(1).Int(0).Str16(""));
                    if (fresh == 1 && me.Record != null)
                    {
                        Family fam = FamilyOf(me);
                        answer.Module(970, w => w.Bytes(me.Record).Str16(me.Name).Short(me.Face).Int(me.Vip).Byte(0).Byte(me.Sex)
                            .Str16(me.Birthday).Str16(fam == null ? "" : fam.Name).Int(fam == null ? 0 : fam.Id).Int(0));
                    }
                    break;
                case Channel:
                    me.AppId = r.Str16();
                    me.ChannelId = r.Str8();
                    break;
                case Verification:
                    me.Level = r.Short();
                    me.Coin = r.Int();
                    me.Key = r.Int();
                    me.AppId = r.Str16();
                    me.ChannelId = r.Str8();
                    answer.Module(980, w => w.Byte(0));
                    break;
                case UserInfo:
                    me.Name = r.Str16();
                    me.Level = r.Short();
                    me.Face = r.Int();
                    me.Vip = r.Byte();
                    me.Sex = r.Byte();
                    byte[] record = r.Bytes();
                    if (record != null && record.Length > 0) me.Record = record;
                    me.Birthday = r.Str16();
                    me.SkillData = r.Str16();
                    me.Coin = r.Int();
                    me.Key = r.Int();
                    me.AppId = r.Str16();
                    me.ChannelId = r.Str8();
                    r.Str16();                     // time played
                    me.VideoNum = r.Int();
                    break;
                case HeartBeat:
                    answer = new Lite(HeartBeatResp);
                    break;
                case ServerTime:
                    long now = ServerState.NowMs();
                    answer.Module(751, w => w.Long(now).Long(now));
                    break;
                case WorldChatEnter:
                    answer.Module(754, w =>
                    {
                        w.Byte(state.WorldChat.Count);
                        foreach (byte[] m in state.WorldChat) w.Raw(m);
                    });
                    break;
                case WorldChatSend:
                    byte[] chat = r.Rest();
                    state.WorldChat.Add(chat);
                    if (state.WorldChat.Count > ServerState.ChatKept) state.WorldChat.RemoveAt(0);
                    Lite said = new Lite(WorldChatSend).Module(43, w => w.Raw(chat));
                    lock (sessions) foreach (Session o in sessions.Where(x => x.Player != null)) o.Send(said);
                    return;
                case PrivateMessage:
                    long dst = r.Long();
                    byte type = r.Byte();
                    string content = r.Str16();
                    byte[] msg = new Wire().Long(me.Id).Long(dst).Byte(type).Str16(content).ToArray();
                    if (IsOnline(dst)) SendTo(dst, new Lite(0).Module(47, w => w.Raw(msg)));
                    else if (state.Find(dst) != null) state.Find(dst).PendingMessages.Add(msg);
                    else answer.Result = 1;
                    break;
                case RankList:
                    int rankType = r.Byte();
                    answer.Module(805, w => WriteRank(w, me, rankType));
                    break;
                case FamilyCreate:
                    string familyName = r.Str16();
                    if (familyName == "" || state.Families.Values.Any(f => f.Name == familyName)) answer.Result = 1;
                    else
                    {
                        state.CreateFamily(me, familyName);
                        answer.Module(821, w => WriteFamilyInfo(w, me));
                    }
                    break;
                case FamilyJoin:
                    if (!state.JoinFamily(me, r.Int())) answer.Result = 1;
                    else answer.Module(821, w => WriteFamilyInfo(w, me));
                    break;
                case FamilyLeave:
                    state.LeaveFamily(me);
                    answer.Module(821, w => WriteFamilyInfo(w, me));
                    break;
                case 657196:                       // market prosperity and name
                    me.Prise = r.Int();
                    me.Name = r.Str16();
                    break;
                case 657201:
                    me.Coin = r.Int();
                    me.Key = r.Int();
                    break;
                case 657202:
                    me.Record = r.Bytes();
                    break;
                case 657210:                       // today's income and name
                    me.TodayIncome = r.Int();
                    me.Name = r.Str16();
                    break;
                case 723350:
                    me.Logs.Add(r.Str16());
                    break;
                case 723351:                       // a pay order: kept unpaid, nothing is granted here
                    me.PayOrders.Add(r.Str8() + "|" + r.Float() + "|" + r.Str8());
                    break;
                default:
                    if (!HandleFriends(me, id, r, answer) && !HandleFamily(me, id, r, answer) && !HandleParks(me, id, r, answer) && !HandleWork(me, id, r, answer))
                    {
                        answer.Result = 1;
                        Console.WriteLine("GameServer: unknown socket request " + id);
                    }
                    break;
            }
            s.Send(answer);
        }

        private Family FamilyOf(Player p)
        {
            Family f;
            return state.Families.TryGetValue(p.FamilyId, out f) ? f : null;
        }

        private static void WriteFriend(Wire w, Player p)
        {
            w.Long(p.Id).Byte(p.Sex).Str16(p.Name).Int(p.Face).Int(p.Level).Byte(0);
        }

        private void WriteFriendList(Wire w, IEnumerable<Player> list, bool withLimit)
        {
            List<Player> players = list.ToList();
            if (withLimit) w.Byte(ServerState.FriendLimit);
            w.Byte(players.Count);
            foreach (Player p in players)
            {
                WriteFriend(w, p);
                w.Byte(p.Parks.Any(k => k.Unlocked && k.Car == null) ? 1 : 0).Str16(p.Birthday);
            }
        }

        private void WriteInvites(Wire w, Player me)
        {
            List<Invite> invites = me.Invites.Where(i => state.Find(i.From) != null).ToList();
            w.Byte(invites.Count);
            foreach (Invite i in invites)
            {
                WriteFriend(w, state.Find(i.From));
                w.Str16(i.Message);
            }
        }

        private bool HandleFriends(Player me, uint id, Wire r, Lite answer)
        {
            switch (id)
            {
                case 657665:                       // friend list
                    answer.Module(600, w => WriteFriendList(w, me.Friends.Select(state.Find).Where(p => p != null), true));
                    return true;
                case 657666:                       // recommended players
                    answer.Module(601, w => WriteFriendList(w, state.Recommend(me, 10), false));
                    return true;
                case 657667:                       // invitation to a player
                {
                    Player target = state.Find(r.Long());
                    string message = r.Str16();
                    if (target == null || state.Invite(me, target, message) != null)
                    {
                        answer.Result = 1;
                        return true;
                    }
                    SendTo(target.Id, new Lite(0).Module(602, w => WriteInvites(w, target)));
                    return true;
                }
                case 657668:                       // invitations received
                    answer.Module(602, w => WriteInvites(w, me));
                    return true;
                case 657669:                       // accept (1), refuse (0) or accept all (3)
                {
                    int op = r.Byte();
                    long from = r.Long();
                    state.HandleInvite(me, op, from);
                    answer.Module(602, w => WriteInvites(w, me));
                    answer.Module(600, w => WriteFriendList(w, me.Friends.Select(state.Find).Where(p => p != null), true));
                    return true;
                }
                case 657670:                       // find a player by id
                {
                    Player found = state.Find(r.Long());
                    answer.Module(601, w => WriteFriendList(w, found == null ? new Player[0] : new[] { found }, false));
                    return true;
                }
                case 657671:                       // visit: the player's save
                {
                    Player host = state.Find(r.Long());
                    answer.Module(603, w => w.Bytes(host == null ? null : host.Record));
                    if (host == null || host.Record == null) answer.Result = 1;
                    return true;
                }
                case 657672:                       // delete a friend
                    state.DeleteFriend(me, r.Long());
                    answer.Module(600, w => WriteFriendList(w, me.Friends.Select(state.Find).Where(p => p != null), true));
                    return true;
            }
            return false;
        }

        // A player's parks, or the one park that a call changed (the client puts it in place of its old one).
        private void WriteParks(Wire w, Player owner, Park changed = null)
        {
            List<Park> parks = changed == null ? owner.Parks : new List<Park> { changed };
            w.Long(owner.Id).Byte(parks.Count);
            foreach (Park k in parks)
            {
                w.Int(k.Id).Int(k.Level).Byte(k.Unlocked ? 1 : 0).Int(k.Car == null ? -1 : k.Car.Id);
                if (k.Car == null) continue;
                Player carOwner = state.Find(k.Car.Owner);
                w.Long(k.Car.Owner).Str16(carOwner == null ? "" : carOwner.Name).Int(carOwner == null ? 0 : carOwner.Face)
                    .Int(k.Car.Level).Long(k.Car.ParkStart).Long(k.Car.BuyTime);
            }
        }

        private void WriteCars(Wire w, Player me)
        {
            w.Byte(me.CarLimit).Byte(me.Cars.Count);
            foreach (Car c in me.Cars)
            {
                Player host = state.Find(c.ParkOwner);
                Park park = host == null ? null : host.Parks.FirstOrDefault(k => k.Car == c);
                w.Int(c.Id).Int(c.Level).Byte(c.ParkOwner != 0 ? 1 : 0).Long(c.ParkOwner).Long(c.ParkStart).Long(c.BuyTime)
                    .Int(c.ParkId).Int(park == null ? -1 : park.Level);
            }
        }

        private bool HandleParks(Player me, uint id, Wire r, Lite answer)
        {
            Player host = null;
            Park changed = null;
            switch (id)
            {
                case 657744:                       // one more car place
                    me.CarLimit++;
                    answer.Module(652, w => w.Byte(me.CarLimit));
                    return true;
                case 657745:                       // parks of a player
                    host = state.Find(r.Long());
                    if (host == null) answer.Result = 1;
                    else answer.Module(650, w => WriteParks(w, host));
                    return true;
                case 657746:                       // own cars
                    break;
                case 657747:                       // park an own car at a friend's park
                {
                    host = state.Find(r.Long());
                    Car car = state.FindCar(me, r.Int(), r.Long());
                    int parkId = r.Int();
                    Park park = host == null ? null : host.Parks.FirstOrDefault(k => k.Id == parkId);
                    if (car == null || park == null || !park.Unlocked || park.Car != null || car.ParkOwner != 0)
                    {
                        answer.Result = 1;
                        return true;
                    }
                    park.Car = car;
                    changed = park;
                    car.ParkOwner = host.Id;
                    car.ParkId = parkId;
                    car.ParkStart = ServerState.NowMs();
                    break;
                }
                case 657748:                       // take an own car back from a park
                {
                    host = state.Find(r.Long());
                    Car car = state.FindCar(me, r.Int(), r.Long());
                    if (car == null)
                    {
                        answer.Result = 1;
                        return true;
                    }
                    state.Unpark(car);
                    break;
                }
                case 657749:                       // buy a car
                    if (me.Cars.Count >= me.CarLimit)
                    {
                        answer.Result = 1;
                        return true;
                    }
                    me.Cars.Add(new Car { Id = r.Int(), Owner = me.Id, BuyTime = ServerState.NowMs() + me.Cars.Count });
                    break;
                case 657750:                       // sell a car
                {
                    Car car = state.FindCar(me, r.Int(), r.Long());
                    if (car == null)
                    {
                        answer.Result = 1;
                        return true;
                    }
                    state.Unpark(car);
                    me.Cars.Remove(car);
                    break;
                }
                case 657751:                       // the park's owner collects and sends a parked car home
                {
                    Player carOwner = state.Find(r.Long());
                    Car car = carOwner == null ? null : state.FindCar(carOwner, r.Int(), r.Long());
                    if (car == null || car.ParkOwner != me.Id)
                    {
                        answer.Result = 1;
                        return true;
                    }
                    state.Unpark(car);
                    host = me;
                    break;
                }
                case 657752:                       // upgrade a park
                case 657753:                       // unlock a park
                {
                    int parkId = r.Int();
                    Park park = me.Parks.FirstOrDefault(k => k.Id == parkId);
                    if (park == null || (id == 657752) != park.Unlocked || (id == 657752 && park.Level >= 10))   // 10: a park's top level
                    {
                        answer.Result = 1;
                        return true;
                    }
                    if (id == 657752) park.Level++;
                    else park.Unlocked = true;
                    host = me;
                    changed = park;
                    break;
                }
                default:
                    return false;
            }
            answer.Module(651, w => WriteCars(w, me));
            if (host != null) answer.Module(650, w => WriteParks(w, host, changed));
            return true;
        }

        private void WriteWorkInfo(Wire w, Player me, long employerId)
        {
            long now = ServerState.NowMs();
            List<Work> at = state.Works.Where(x => x.Employer == employerId).ToList();
            w.Long(employerId).Byte(at.Count);
            foreach (Work x in at)
            {
                Player worker = state.Find(x.Employee);
                w.Int(ServerState.WorkSeconds).Int(x.ShopId).Int(5 * x.StarLevel).Int(2 * x.StarLevel).Int(100 * x.StarLevel)
                    .Long(x.Employee).Str8(worker == null ? "" : worker.Name).SInt(worker == null ? 0 : worker.Face)
                    .Int(worker == null ? 0 : worker.Level).Str8(worker == null ? "" : worker.Birthday)
                    .Long(Math.Max(0, x.EndAt - now)).Int(x.StarId).Int(x.StarLevel);
            }
            List<IGrouping<int, Work>> shops = at.GroupBy(x => x.ShopId).ToList();
            w.Byte(shops.Count);
            foreach (IGrouping<int, Work> g in shops)
            {
                w.Int(g.Key).Int(g.Count()).Int(g.Sum(x => 5 * x.StarLevel)).Int(g.Sum(x => 2 * x.StarLevel));
            }
            List<Work> mine = state.Works.Where(x => x.Employee == me.Id).ToList();
            w.Byte(mine.Count);
            foreach (Work x in mine)
            {
                w.Long(x.Employer).Int(x.StarId).Int(x.ShopId).Long(Math.Max(0, x.EndAt - now));
            }
        }

        private bool HandleWork(Player me, uint id, Wire r, Lite answer)
        {
            switch (id)
            {
                case 657777:                       // work at a player's shops
                {
                    long employer = r.Long();
                    answer.Module(671, w => WriteWorkInfo(w, me, employer));
                    return true;
                }
                case 657778:                       // send an own star to work at a player's shop (one star a shop)
                {
                    Work x = new Work { Employer = r.Long(), Employee = me.Id, ShopId = r.Int(), StarId = r.Int(), StarLevel = r.Int() };
                    if (state.Works.Any(o => o.Employee == me.Id && o.StarId == x.StarId || o.Employer == x.Employer && o.ShopId == x.ShopId)
                        || state.Find(x.Employer) == null)
                    {
                        answer.Result = 1;
                        return true;
                    }
                    x.EndAt = ServerState.NowMs() + ServerState.WorkSeconds * 1000L;
                    state.Works.Add(x);
                    answer.Module(672, w => w.Int(ServerState.WorkSeconds).Int(x.ShopId).Int(5 * x.StarLevel).Int(2 * x.StarLevel)
                        .Int(100 * x.StarLevel).Long(me.Id).Str8(me.Name).Int(me.Face).Int(me.Level).Str8(me.Birthday)
                        .Long(ServerState.WorkSeconds * 1000L).Long(x.Employer).Int(x.StarId).Int(x.StarLevel));
                    return true;
                }
                case 657779:                       // work done: by the worker (1, employer id) or at the employer (0, worker id)
                case 657783:
                {
                    bool asWorker = r.Byte() == 1;
                    long other = r.Long();
                    int starId = r.Int();
                    Work x = state.Works.FirstOrDefault(o => o.StarId == starId
                        && (asWorker ? o.Employee == me.Id && o.Employer == other : o.Employer == me.Id && o.Employee == other));
                    if (x == null)
                    {
                        answer.Result = 1;
                        return true;
                    }
                    state.Works.Remove(x);
                    answer.Module(673, w => w.Long(x.Employer).Int(x.ShopId).Int(100 * x.StarLevel).Long(x.Employee).Int(x.StarId));
                    return true;
                }
                case 657780:                       // shop takings collected
                case 657784:                       // award messages
                case 657785:                       // award taken
                    return true;
            }
            return false;
        }

        // The player's family and its members (id 0: none).
        private void WriteFamilyInfo(Wire w, Player me)
        {
            Family f = FamilyOf(me);
            if (f == null)
            {
                w.Int(0);
                return;
            }
            Player leader = state.Find(f.Leader);
            List<Player> members = f.Members.Select(state.Find).Where(p => p != null).ToList();
            int rank = state.Families.Values.OrderByDescending(state.FamilyContribution).ToList().IndexOf(f) + 1;
            w.Int(f.Id).Int(rank).Str16(f.Name).Byte(state.FamilyLevel(f)).Long(f.Leader).Str16(leader == null ? "" : leader.Name)
                .Int(members.Count).Int(ServerState.FamilyMemberLimit).Int(state.FamilyContribution(f)).Byte(members.Count);
            foreach (Player p in members)
            {
                int away = IsOnline(p.Id) ? -1 : (int)((ServerState.NowMs() - p.LoginAt) / 1000);
                w.Long(p.Id).Str16(p.Name).Int(p.Face).Int(p.Vip).Int(p.Level).Byte(p.Id == f.Leader ? 0 : 4).Int(p.Contribution).Int(away);
            }
        }

        // The families to join: id, name, level, members and their limit.
        private void WriteFamilyList(Wire w)
        {
            w.Int(state.Families.Count);
            foreach (Family f in state.Families.Values)
            {
                w.Int(f.Id).Str16(f.Name).Byte(state.FamilyLevel(f)).Int(f.Members.Count).Int(ServerState.FamilyMemberLimit);
            }
        }

        private bool HandleFamily(Player me, uint id, Wire r, Lite answer)
        {
            Family fam = FamilyOf(me);
            switch (id)
            {
                case FamilyList:
                    answer.Module(820, w => WriteFamilyList(w));
                    return true;
                case FamilyInfo:
                    answer.Module(821, w => WriteFamilyInfo(w, me));
                    if (fam == null) answer.Module(820, w => WriteFamilyList(w));
                    return true;
                case FamilyTask:
                case FamilyTaskSubmit:
                    // The day's submissions of the family's tasks: each task's count, the family's and the player's.
                    if (fam == null)
                    {
                        answer.Result = 1;
                        return true;
                    }
                    if (fam.TaskDay != DateTime.Today)
                    {
                        fam.TaskDay = DateTime.Today;
                        fam.TaskSubmits.Clear();
                    }
                    if (id == FamilyTaskSubmit)
                    {
                        int task = r.Int();
                        fam.TaskSubmits.Add(new KeyValuePair<long, int>(me.Id, task));
                        // The task's contribution goes to the member (and so to the family's): its info and members again.
                        me.Contribution += ServerState.TaskContribution.GetValueOrDefault(task);
                        answer.Module(825, w => w.Int(task));
                        answer.Module(821, w => WriteFamilyInfo(w, me));
                    }
                    answer.Module(824, w =>
                    {
                        List<int> tasks = fam.TaskSubmits.Select(t => t.Value).Distinct().ToList();
                        w.Byte(tasks.Count);
                        foreach (int t in tasks) w.Int(t).Int(fam.TaskSubmits.Count(s => s.Value == t)).Int(fam.TaskSubmits.Count(s => s.Value == t && s.Key == me.Id));
                    });
                    return true;
                case FamilyChatEnter:
                    if (fam == null) answer.Result = 1;
                    else foreach (string line in fam.Chat) answer.Module(822, w => w.Str16(line));
                    return true;
                case FamilyChatSend:
                {
                    // A ChatMsg line ("|"-separated: type 5th, text from the 11th); a red packet's text is its gold.
                    string line = r.Str16();
                    string[] f = line.Split('|');
                    int type, gold = 0;
                    if (fam == null || f.Length < 11 || !int.TryParse(f[4], out type) || (type == 1 && !int.TryParse(string.Join("|", f.Skip(10)), out gold)))
                    {
                        answer.Result = 1;
                        return true;
                    }
                    if (type == 1)
                    {
                        fam.RedPacks.Add(new RedPack { Id = fam.RedPacks.Count + 1, Sender = me.Id, Gold = gold, Shares = ServerState.RedPackShares });
                        me.RedPack += gold;
                    }
                    fam.Chat.Add(line);
                    if (fam.Chat.Count > ServerState.ChatKept) fam.Chat.RemoveAt(0);
                    Lite said = new Lite(FamilyChatSend).Module(822, w => w.Str16(line));
                    foreach (long other in fam.Members.Where(m => m != me.Id)) SendTo(other, said);
                    return true;
                }
                case FamilyRedPackRush:
                {
                    RedPack pack = fam == null ? null : fam.RedPacks.LastOrDefault();
                    if (pack == null)
                    {
                        answer.Result = 1;
                        return true;
                    }
                    int got = state.Grab(pack, me);
                    Player sender = state.Find(pack.Sender);
                    answer.Module(823, w =>
                    {
                        w.Int(pack.Id).Long(pack.Sender).Str16(sender == null ? "" : sender.Name).Byte(pack.Type).Int(pack.Gold).Int(pack.Shares)
                            .Byte(pack.Grabs.Count);
                        foreach (KeyValuePair<long, int> g in pack.Grabs)
                        {
                            Player p = state.Find(g.Key);
                            w.Long(g.Key).Str16(p == null ? "" : p.Name).Int(p == null ? 0 : p.Face).Int(g.Value);
                        }
                        w.Int(got);
                    });
                    return true;
                }
            }
            return false;
        }

        private void WriteRank(Wire w, Player me, int type)
        {
            w.Byte(type);
            const int top = 50;
            if (type == 0)
            {
                List<Family> families = state.Families.Values.OrderByDescending(state.FamilyContribution).ToList();
                w.Int(Math.Min(top, families.Count));
                for (int i = 0; i < families.Count && i < top; i++) WriteFamilyRank(w, families[i], i + 1);
                Family mine = FamilyOf(me);
                if (mine == null) w.Int(-1);
                else WriteFamilyRank(w, mine, families.IndexOf(mine) + 1);
                return;
            }
            Func<Player, int> value = BoardScore(type);
            if (value == null) return;
            if (type == 2 || type == 3)
            {
                Family fam = FamilyOf(me);
                List<Player> members = fam == null ? new List<Player>()
                    : fam.Members.Select(state.Find).Where(p => p != null).OrderByDescending(value).ToList();
                WritePlayers(w, members, me, value, true);
                return;
            }
            WritePlayers(w, state.Players.Values.OrderByDescending(value).ToList(), me, value, type != 1);
        }

        // What a players' board ranks by: 1 farm level, 2 family contribution, 3 red packets, 4 market prosperity, 5 today's income.
        private static Func<Player, int> BoardScore(int board)
        {
            switch (board)
            {
                case 1: return p => p.Level;
                case 2: return p => p.Contribution;
                case 3: return p => p.RedPack;
                case 4: return p => p.Prise;
                case 5: return p => p.TodayIncome;
                default: return null;
            }
        }

        private void WriteFamilyRank(Wire w, Family f, int rank)
        {
            Player leader = state.Find(f.Leader);
            w.Int(rank).Str8(f.Name).Byte(state.FamilyLevel(f)).Int(state.FamilyContribution(f)).Str8(leader == null ? "" : leader.Name);
        }

        private static void WritePlayers(Wire w, List<Player> sorted, Player me, Func<Player, int> value, bool selfValue)
        {
            int n = Math.Min(50, sorted.Count);
            w.Int(n);
            for (int i = 0; i < n; i++) w.Int(i + 1).Long(sorted[i].Id).Str8(sorted[i].Name).Int(value(sorted[i]));
            int self = sorted.IndexOf(me);
            w.Int(self < 0 ? -1 : self + 1);
            if (self >= 0 && selfValue) w.Int(value(me));
        }
    }
}
