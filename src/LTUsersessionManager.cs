using System;
using System.Collections.Generic;
using CYRINO.Dravalin;
using UnityEngine;

// Keeps the publisher sessions of this device, one per social network; the anonymous one is current.
public class LTUsersessionManager
{
    private const string ZidKey = "LTAuthZid";

    public static readonly LTUsersessionManager Singleton = new LTUsersessionManager();

    private readonly Dictionary<ZDKSNID, LTUserSession> sessions = new Dictionary<ZDKSNID, LTUserSession>();

    public LTUserSession CurrentSession { get; private set; }

    public LTUserSession GetSession(ZDKSNID snid)
    {
        LTUserSession session;
        return sessions.TryGetValue(snid, out session) ? session : null;
    }

    // The device keeps its anonymous zid across runs, the game's player id once the game has one (the game keys its
    // alliance members by it); each run gets a new session token.
    public LTUserSession OpenAnonymousSession()
    {
        string stored = SocialNet.UserID > 0 ? SocialNet.UserID.ToString() : PlayerPrefs.GetString(ZidKey, string.Empty);
        long zid;
        if (!long.TryParse(stored, out zid) || zid <= 0)
        {
            zid = 1000000000L + (long)(new System.Random().NextDouble() * 8000000000L);
            PlayerPrefs.SetString(ZidKey, zid.ToString());
            PlayerPrefs.Save();
        }
        LTUserSession session = new LTUserSession
        {
            Zid = zid,
            SnId = ZDKSNID.SNID_ANONYMOUS,
            PlayerId = zid.ToString(),
            SessionToken = Guid.NewGuid().ToString("N"),
        };
        sessions[session.SnId] = session;
        CurrentSession = session;
        return session;
    }
}
