using System;
using System.Collections.Generic;
using System.Linq;
using CYRINO.Dravalin;
using CYRINO.Dravalin.ZMiniJSON;
using UnityEngine;

// The player's friends and likes. Friends who play come from the game server's friend list; this device is signed in
// to no social network (Facebook, Google Play, WFN), so connecting fails and there are no friends who do not play.
public class SocialManager : LTComm.UnitySingleton<SocialManager>
{
    public enum RequestType
    {
        Invite,
        SendSpeedSeed,
    }

    private const int kRequestCooldownSeconds = 24 * 3600;
    private const int kFBIncentiveCrowns = 5;

    public static event Action<string> SocialManagerEvent;

    private static readonly HashSet<ZDKSNID> connectedNetworks = new HashSet<ZDKSNID>();

    public readonly Dictionary<string, Friend> AppUserFriends = new Dictionary<string, Friend>();
    public readonly Dictionary<string, Friend> NonAppUserFriends = new Dictionary<string, Friend>();
    private readonly Dictionary<string, Friend> gameDataFriends = new Dictionary<string, Friend>();
    private readonly HashSet<long> likedFriends = new HashSet<long>();
    private readonly HashSet<long> friendsWhoLikeMe = new HashSet<long>();
    private readonly Dictionary<string, long> lastRequestTimes = new Dictionary<string, long>();

    public static bool IsFacebookAuthenticated
    {
        get { return connectedNetworks.Contains(ZDKSNID.FACEBOOK) || connectedNetworks.Contains(ZDKSNID.Facebook); }
    }

    public static bool IsGooglePlayAuthenticated
    {
        get { return connectedNetworks.Contains(ZDKSNID.GOOGLE_PLAY); }
    }

    public static bool IsWFNAuthenticated
    {
        get { return connectedNetworks.Contains(ZDKSNID.WFN) || connectedNetworks.Contains(ZDKSNID.WithFriendsNetwork); }
    }

    // Every friend known, playing or not.
    public List<Friend> SocialFriends
    {
        get { return AppUserFriends.Values.Concat(NonAppUserFriends.Values).ToList(); }
    }

    public string PlayerName
    {
        get { return GameRegister.getPlayerName(); }
    }

    public string AnonymousPlayerName
    {
        get { return AnonymizePlayerName(PlayerName); }
    }

    public int NumFriendsWhoLikeMe
    {
        get { return friendsWhoLikeMe.Count; }
    }

    // "First Last" becomes "First L.".
    public static string AnonymizePlayerName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return name;
        }
        string[] parts = name.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 2)
        {
            return name.Trim();
        }
        return parts[0] + " " + parts[parts.Length - 1].Substring(0, 1) + ".";
    }

    public static bool FastConnectivityCheck()
    {
        return SVNetStatus.IsOnline() && SocketManager.IsOnline();
    }

    public static bool IsEligibleForFBIncentive()
    {
        return !IsFacebookAuthenticated && InventoryHelper.GetFlag("FBIncentiveCollected") == 0;
    }

    public static int GetFBIncentiveCrownAmount()
    {
        return kFBIncentiveCrowns;
    }

    public static void Logout(ZDKSNID snid)
    {
        if (connectedNetworks.Remove(snid))
        {
            RaiseSocialManagerEvent("Logout");
        }
    }

    public static void RaiseSocialManagerEvent(string eventName)
    {
        if (SocialManagerEvent != null)
        {
            SocialManagerEvent(eventName);
        }
    }

    // Sign-in through a social network: no such network on this device, so it fails.
    public void Connect(ZDKSNID snid, Action<bool> callback = null)
    {
        LtLog.Info("SocialManager: no " + snid + " sign-in on this device");
        RaiseSocialManagerEvent("ConnectFailed");
        if (callback != null)
        {
            callback(false);
        }
    }

    void Start()
    {
        RefreshFriends();
    }

    // Reloads the friends who play from the game server and tells FriendsDataUpdated.
    public void RefreshFriends()
    {
        SocialNet.sendWithCheck(req =>
        {
            Dictionary<string, object> dict = ReadAnswer(req);
            List<Dictionary<string, object>> users = dict == null ? null : dict.GetList("userList");
            if (users != null)
            {
                AppUserFriends.Clear();
                foreach (Dictionary<string, object> u in users)
                {
                    Friend f = new Friend(new FriendInfo(u));
                    AppUserFriends[f.ZID] = f;
                }
            }
            SVEngineNotifications.RaiseFriendsDataUpdated(users == null);
        }, "logic=Friend&type=2");
    }

    private static Dictionary<string, object> ReadAnswer(HTTP.Request req)
    {
        if (req == null || SocialNet.checkRequestForErrors(req, false))
        {
            return null;
        }
        Dictionary<string, object> dict = Json.Deserialize(req.response.Text) as Dictionary<string, object>;
        return dict == null || dict.ContainsKey("error") ? null : dict;
    }

    public Friend GetFriendByPID(string pid)
    {
        Friend f;
        if (pid == null)
        {
            return null;
        }
        if (AppUserFriends.TryGetValue(pid, out f) || gameDataFriends.TryGetValue(pid, out f))
        {
            return f;
        }
        return null;
    }

    public Friend GetFriendBySnIdAndUserId(string snid, string userId)
    {
        return SocialFriends.FirstOrDefault(f => f.SnId == snid && f.UserId == userId);
    }

    // Loads the game summary of players not known yet from the game server, then calls back.
    public void GetGameDataForFriends(List<string> pids, Action callback)
    {
        List<string> missing = pids.Where(p => GetFriendByPID(p) == null).Distinct().ToList();
        if (missing.Count == 0)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        SocialNet.sendWithCheck(req =>
        {
            List<object> list = req == null || SocialNet.checkRequestForErrors(req, false) ? null : Json.Deserialize(req.response.Text) as List<object>;
            if (list != null)
            {
                foreach (object o in list)
                {
                    Dictionary<string, object> d = o as Dictionary<string, object>;
                    if (d != null)
                    {
                        Friend f = new Friend(new FriendInfo(d));
                        gameDataFriends[f.ZID] = f;
                    }
                }
            }
            if (callback != null)
            {
                callback();
            }
        }, "logic=InvitationFriend&ids={0}", string.Join(",", missing));
    }

    // A known friend by social network user id, or null; when unknown, asks the game server and calls back later.
    public Friend FetchMissingFriend(string userId, Action<Friend, bool> callback)
    {
        Friend known = SocialFriends.FirstOrDefault(f => f.UserId == userId) ?? GetFriendByPID(userId);
        if (known != null)
        {
            if (callback != null)
            {
                callback(known, true);
            }
            return known;
        }
        SocialNet.sendWithCheck(req =>
        {
            Dictionary<string, object> dict = ReadAnswer(req);
            Friend f = null;
            if (dict != null)
            {
                f = new Friend(new FriendInfo(dict));
                gameDataFriends[f.ZID] = f;
            }
            if (callback != null)
            {
                callback(f, f != null);
            }
        }, "logic=Friend&type=3&fid={0}", userId);
        return null;
    }

    // True when no request of this type went to this friend in the last day.
    public bool IsFriendRequestOutdated(string zid, RequestType type)
    {
        long last;
        return !lastRequestTimes.TryGetValue(type + ":" + zid, out last) || SVTime.CurrentUnix() - last >= kRequestCooldownSeconds;
    }

    public void FriendRequestSent(string zid, RequestType type)
    {
        lastRequestTimes[type + ":" + zid] = SVTime.CurrentUnix();
    }

    public bool IsLiked(long playerId)
    {
        return likedFriends.Contains(playerId);
    }

    public bool AddLikedFriend(long playerId)
    {
        return likedFriends.Add(playerId);
    }

    public bool RemoveLikedFriend(long playerId)
    {
        return likedFriends.Remove(playerId);
    }

    public bool AddFriendWhoLikesMe(long playerId)
    {
        return friendsWhoLikeMe.Add(playerId);
    }

    public bool RemoveFriendWhoLikesMe(long playerId)
    {
        return friendsWhoLikeMe.Remove(playerId);
    }
}
