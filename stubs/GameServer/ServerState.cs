// Stand-in for the game server: everything it remembers (players, friends, invitations, families, chat, money trees, parks, cars, work).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public class Invite
    {
        public long From;
        public string Message = "";
    }

    public class MoneyTree
    {
        public int Level = 1;
        public int Status;          // 0 seed, 1 growing, 2 ripe
        public long RipeAt;         // unix ms
        public int Output;
        public int Rate;            // bonus in tenths of a percent
        public int Left;
        public int StealCount;
        public int DefCount;
        public int Plus;            // fines paid by caught thieves
        public int GuangLevel;
        public readonly HashSet<long> Thieves = new HashSet<long>();
    }

    public class Car
    {
        public int Id;
        public int Level = 1;
        public long BuyTime;
        public long Owner;
        public long ParkOwner;      // 0 while in the owner's garage
        public int ParkId = -1;
        public long ParkStart;      // unix ms
    }

    public class Park
    {
        public int Id;
        public int Level = 1;
        public bool Unlocked;
        public Car Car;
    }

    public class Work
    {
        public long Employer;
        public long Employee;
        public int ShopId;
        public int StarId;
        public int StarLevel;
        public long EndAt;          // unix ms
    }

    // What a friend took from one of the player's mills while helping there ("Type_01|object" key), or from the player's
    // money tree (the map's MoneyTree, keyed in that form), until the player is told.
    public class Help
    {
        public const string MoneyTreeKey = "MoneyTree_01|MoneyTree";
        public long From;
        public string BuildKey = "";
        public int Num;
    }

    public class Family
    {
        public int Id;
        public string Name = "";
        public long Leader;
        public readonly List<long> Members = new List<long>();
        public readonly List<string> Chat = new List<string>();        // the family chat's last lines (ChatMsg strings)
        public readonly List<RedPack> RedPacks = new List<RedPack>();
        public DateTime TaskDay;                                        // the day of the task submissions
        public readonly List<KeyValuePair<long, int>> TaskSubmits = new List<KeyValuePair<long, int>>();   // member, task id
    }

    // A red packet sent in a family chat: its gold is shared out among the first Shares members who grab it, once each.
    public class RedPack
    {
        public int Id;
        public long Sender;
        public int Type;            // 0 keys, 1 coins
        public int Gold;
        public int Shares;
        public readonly List<KeyValuePair<long, int>> Grabs = new List<KeyValuePair<long, int>>();
    }

    public class Player
    {
        public long Id;
        public string Uid = "", Uuid = "", Name = "", ChannelId = "", AppId = "", Birthday = "", SkillData = "", Language = "";
        public long LoginAt;                        // unix ms of the last socket login
        public int Sex, Face = 1, FaceType, AgeGroup, Vip, Level, FarmLevel, Prise, TodayIncome, Coin, Key, VideoNum, Contribution, RedPack;
        public byte[] Record;                       // the uploaded "MarketRecord" save blob
        public int Logins;                          // socket logins
        public readonly HashSet<long> Friends = new HashSet<long>();
        public readonly List<Invite> Invites = new List<Invite>();
        public int FamilyId;
        public readonly MoneyTree Tree = new MoneyTree();
        public int CarLimit = 3;
        public readonly List<Park> Parks = new List<Park>();
        public readonly List<Car> Cars = new List<Car>();
        public readonly List<string> Logs = new List<string>();
        public readonly HashSet<string> Rewards = new HashSet<string>();
        public readonly List<byte[]> PendingMessages = new List<byte[]>();  // private messages kept until the player is online
        public readonly List<string> PayOrders = new List<string>();
        public readonly List<Help> Helps = new List<Help>();
        public readonly Dictionary<string, long> Ranks = new Dictionary<string, long>();   // scores by rank board (SetRanksT)

        public Player()
        {
            for (int i = 1; i <= 6; i++)
            {
                Parks.Add(new Park { Id = i });
            }
        }
    }

    public class ServerState
    {
        public readonly Dictionary<long, Player> Players = new Dictionary<long, Player>();
        public readonly Dictionary<int, Family> Families = new Dictionary<int, Family>();
        public readonly List<Work> Works = new List<Work>();
        public readonly List<byte[]> WorldChat = new List<byte[]>();
        // The operator's notice, the banner shown to every player on the socket (module 755): its text, font size and the
        // seconds it rests in the middle of the screen. Null while the operator has none.
        public string Notice;
        public int NoticeSize = 30, NoticePause = 3;
        public const int FriendLimit = 40;
        public const int ChatKept = 30;
        public const int TreeGrowSeconds = 2 * 3600;
        public const int WorkSeconds = 3600;
        public const int FamilyMemberLimit = 20;
        public const int RedPackShares = 10;
        private long nextId = 100000001;
        private int nextFamilyId = 1;

        public static long NowMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public Player Find(long id)
        {
            Player p;
            return Players.TryGetValue(id, out p) ? p : null;
        }

        // The player of this id, made on first sight (a socket login before any web registration).
        public Player Get(long id)
        {
            Player p = Find(id);
            if (p == null)
            {
                p = new Player { Id = id, Uid = id.ToString(), Name = "Player" + id };
                Players[id] = p;
                nextId = Math.Max(nextId, id + 1);
            }
            return p;
        }

        // Registration: a known device uid keeps its player; a new one gets the uid as id when it is a number, else a fresh id.
        public Player Register(string uid)
        {
            long id;
            Player known = Players.Values.FirstOrDefault(p => uid != "-1" && uid != "" && p.Uid == uid);
            if (known != null)
            {
                return known;
            }
            if (!long.TryParse(uid, out id) || id <= 0 || Players.ContainsKey(id))
            {
                id = nextId++;
            }
            Player player = Get(id);
            player.Uid = uid;
            return player;
        }

        public bool AreFriends(Player a, long b)
        {
            return a.Friends.Contains(b);
        }

        public string AddFriend(Player a, Player b)
        {
            if (a == b) return "不能添加自己为好友";
            if (a.Friends.Contains(b.Id)) return "已经是好友了";
            if (a.Friends.Count >= FriendLimit || b.Friends.Count >= FriendLimit) return "好友数量已达上限";
            a.Friends.Add(b.Id);
            b.Friends.Add(a.Id);
            a.Invites.RemoveAll(i => i.From == b.Id);
            b.Invites.RemoveAll(i => i.From == a.Id);
            return null;
        }

        public void DeleteFriend(Player a, long b)
        {
            a.Friends.Remove(b);
            Player other = Find(b);
            if (other != null) other.Friends.Remove(a.Id);
        }

        // An invitation from a to b; null when it was filed, else the reason.
        public string Invite(Player a, Player b, string message)
        {
            if (a == b) return "self";
            if (a.Friends.Contains(b.Id)) return "already friends";
            b.Invites.RemoveAll(i => i.From == a.Id);
            b.Invites.Add(new Invite { From = a.Id, Message = message ?? "" });
            return null;
        }

        // Accepting (1) or refusing (0) the invitation of from; 3 accepts them all.
        public void HandleInvite(Player p, int op, long from)
        {
            foreach (Invite inv in p.Invites.ToArray())
            {
                if (op != 3 && inv.From != from) continue;
                p.Invites.Remove(inv);
                Player other = Find(inv.From);
                if (op != 0 && other != null) AddFriend(p, other);
            }
        }

        public IEnumerable<Player> Recommend(Player p, int count)
        {
            return Players.Values.Where(o => o != p && !p.Friends.Contains(o.Id))
                .OrderBy(o => Math.Abs(o.Level - p.Level)).Take(count);
        }

        // Money tree: ripens by the clock.
        public MoneyTree Tree(Player p)
        {
            MoneyTree t = p.Tree;
            if (t.Status == 1 && NowMs() >= t.RipeAt) t.Status = 2;
            return t;
        }

        public string Plant(Player p, int bearLevel, int motion, int guangLevel)
        {
            MoneyTree t = Tree(p);
            if (t.Status != 0) return "摇钱树还没有收获";
            t.Rate = Math.Max(0, bearLevel) * 20 + Math.Max(0, Math.Min(motion, 100));
            t.Output = 100 * t.Level * (1000 + t.Rate) / 1000;
            t.Left = t.Output;
            t.Status = 1;
            t.RipeAt = NowMs() + TreeGrowSeconds * 1000L;
            t.StealCount = t.DefCount = t.Plus = 0;
            t.GuangLevel = guangLevel;
            t.Thieves.Clear();
            return null;
        }

        // Returns the coins the owner gets, or -1 when the tree is not ripe.
        public int Harvest(Player p)
        {
            MoneyTree t = Tree(p);
            if (t.Status != 2) return -1;
            int got = t.Left + t.Plus;
            t.Status = 0;
            t.Level = Math.Min(t.Level + 1, 10);
            t.Left = t.Output = t.Plus = 0;
            return got;
        }

        public bool CanSteal(Player thief, Player owner)
        {
            MoneyTree t = Tree(owner);
            return t.Status == 2 && !t.Thieves.Contains(thief.Id) && t.Output - t.Left < t.Output / 2;
        }

        // Coins stolen (> 0) or the fine of a caught thief (< 0); 0 when there is nothing to steal.
        public int Steal(Player thief, Player owner, int bearLevel)
        {
            if (!CanSteal(thief, owner)) return 0;
            MoneyTree t = owner.Tree;
            t.Thieves.Add(thief.Id);
            if (bearLevel > t.GuangLevel || (bearLevel == t.GuangLevel && t.StealCount <= t.DefCount))
            {
                int money = Math.Max(1, Math.Min(t.Output / 10, t.Left - t.Output / 2));
                t.Left -= money;
                t.StealCount++;
                owner.Helps.Add(new Help { From = thief.Id, BuildKey = Help.MoneyTreeKey, Num = money });
                return money;
            }
            int fine = Math.Max(1, t.Output / 20);
            t.Plus += fine;
            t.DefCount++;
            return -fine;
        }

        public Family CreateFamily(Player p, string name)
        {
            LeaveFamily(p);
            Family f = new Family { Id = nextFamilyId++, Name = name, Leader = p.Id };
            f.Members.Add(p.Id);
            Families[f.Id] = f;
            p.FamilyId = f.Id;
            return f;
        }

        public bool JoinFamily(Player p, int familyId)
        {
            Family f;
            if (!Families.TryGetValue(familyId, out f) || f.Members.Count >= FamilyMemberLimit) return false;
            LeaveFamily(p);
            f.Members.Add(p.Id);
            p.FamilyId = f.Id;
            return true;
        }

        public void LeaveFamily(Player p)
        {
            Family f;
            if (p.FamilyId == 0 || !Families.TryGetValue(p.FamilyId, out f)) return;
            f.Members.Remove(p.Id);
            p.FamilyId = 0;
            if (f.Members.Count == 0) Families.Remove(f.Id);
            else if (f.Leader == p.Id) f.Leader = f.Members[0];
        }

        // A grab of the packet: the grabber's share (the rest of the gold over the shares left), 0 when it was grabbed
        // already by this player or is all gone.
        public int Grab(RedPack pack, Player p)
        {
            int left = pack.Shares - pack.Grabs.Count;
            if (left <= 0 || pack.Grabs.Any(g => g.Key == p.Id)) return 0;
            int share = (pack.Gold - pack.Grabs.Sum(g => g.Value)) / left;
            pack.Grabs.Add(new KeyValuePair<long, int>(p.Id, share));
            return share;
        }

        public int FamilyContribution(Family f)
        {
            return f.Members.Select(Find).Where(m => m != null).Sum(m => m.Contribution);
        }

        // The contribution that each family level needs, from the family data (FamilyConfManager/leveAsset.xml).
        static readonly int[] LevelContribution = System.Text.RegularExpressions.Regex.Matches(System.IO.File.ReadAllText(System.IO.Path.Combine(
            UnityEngine.Resources.RootPath, "FamilyConfManager", "leveAsset.xml")), "contribution=\"(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

        // The contribution that a submission of each family task gives its member, from the family data (FamilyConfManager/task.xml).
        public static readonly Dictionary<int, int> TaskContribution = System.Text.RegularExpressions.Regex.Matches(System.IO.File.ReadAllText(System.IO.Path.Combine(
            UnityEngine.Resources.RootPath, "FamilyConfManager", "task.xml")), "id=\"(\\d+)\"[^>]* Contribution=\"(\\d+)\"").ToDictionary(m => int.Parse(m.Groups[1].Value), m => int.Parse(m.Groups[2].Value));

        public int FamilyLevel(Family f)
        {
            int contribution = FamilyContribution(f);
            return Math.Max(1, LevelContribution.Count(c => c <= contribution));
        }

        public Car FindCar(Player owner, int id, long buyTime)
        {
            return owner.Cars.FirstOrDefault(c => c.Id == id && c.BuyTime == buyTime);
        }

        // Takes a car out of whatever park holds it.
        public void Unpark(Car car)
        {
            Player host = Find(car.ParkOwner);
            if (host != null)
            {
                foreach (Park park in host.Parks)
                {
                    if (park.Car == car) park.Car = null;
                }
            }
            car.ParkOwner = 0;
            car.ParkId = -1;
            car.ParkStart = 0;
        }
    }
}
