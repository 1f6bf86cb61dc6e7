using System.Collections.Generic;
using CYRINO.Dravalin.ZLocalization;

// A friend as the social layer knows them: the player id (ZID), the social network ids and a game summary.
public class Friend
{
    public string ZID = string.Empty;
    public string UserId = string.Empty;
    public string SnId = "0";
    public string Name = string.Empty;
    public int Level;
    public int NumLikes;
    public bool isAppUser;
    private readonly List<int> appsPlayed = new List<int>();

    public Friend(Dictionary<string, string> data)
    {
        string value;
        if (data.TryGetValue("playerId", out value) || data.TryGetValue("zid", out value))
        {
            ZID = value;
        }
        UserId = data.TryGetValue("userId", out value) ? value : ZID;
        if (data.TryGetValue("snId", out value))
        {
            SnId = value;
        }
        if (data.TryGetValue("name", out value))
        {
            Name = value;
        }
    }

    // A player of this game, from the game server's description.
    public Friend(FriendInfo info)
    {
        ZID = info.id;
        UserId = info.id;
        Name = info.name;
        Level = info.level;
        isAppUser = true;
    }

    // The id that reaches the friend through the social network ("snid:userid").
    public string DecoratedUserId
    {
        get { return SnId + ":" + UserId; }
    }

    // The player id that push notifications go to.
    public string SNZID
    {
        get { return ZID; }
    }

    public void UpdateFromSummaryData(Dictionary<string, object> summary)
    {
        Name = summary.GetOrDefault("name", Name);
        Level = summary.GetOrDefault("level", Level);
        NumLikes = summary.GetOrDefault("likes", NumLikes);
        List<int> apps = summary.GetList<int>("apps");
        if (apps != null)
        {
            appsPlayed.Clear();
            appsPlayed.AddRange(apps);
        }
        isAppUser = true;
    }

    public int AppsPlayed()
    {
        return appsPlayed.Count;
    }

    public bool PlaysApp(int app)
    {
        return appsPlayed.Contains(app);
    }

    // Texts for the friend; the friend's language is taken to be the game's current one.
    public string LocalizeInFriendLanguage(string package, string key)
    {
        return ZLoc.T(package, key);
    }

    public string LocalizeInFriendLanguage(string package, string key, Dictionary<string, object> replacements)
    {
        return ZLoc.T(package, key, replacements);
    }

    public ILocalizerToken GetTokenInFriendLanguage(string package, string key, int count)
    {
        return ZLoc.TK(package, key, string.Empty, count);
    }
}
