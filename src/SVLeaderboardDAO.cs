using System;
using System.Collections;
using System.Collections.Generic;
using CYRINO.Dravalin.LeaderboardsV2Model;
using UnityEngine;

// One event leaderboard (key and tier) of the publisher's leaderboard service, called as "LeaderboardsV2.<op>" over
// DAPI for the player of the current session. The service answers {"data": ...}, or {"error": ...} on failure; a
// row is {"playerId", "score", "rank" (0-based), "extra" (the JSON the event attaches to its scores)}.
public class SVLeaderboardDAO
{
    private readonly string leaderboardKey;
    private readonly string tier;
    private readonly Func<string> extraDataPredicate;

    public SVLeaderboardDAO(string leaderboardKey, string tier, Func<string> extraDataPredicate)
    {
        this.leaderboardKey = leaderboardKey;
        this.tier = tier;
        this.extraDataPredicate = extraDataPredicate;
    }

    // The player's new score, with the player's current extra data (name, level, picture, alliance).
    public void SetScore(long score, Action<bool> callback)
    {
        Dictionary<string, object> args = Args();
        args["score"] = score;
        args["extra"] = extraDataPredicate != null ? extraDataPredicate() : null;
        Call("setScore", args, (ok, data) => callback(ok));
    }

    // How many players have a score on this leaderboard.
    public void GetCardinality(Action<bool, long> callback)
    {
        Call("getCardinality", Args(), (ok, data) => callback(ok && data != null, ok && data != null ? Convert.ToInt64(data) : 0L));
    }

    // The player's own row.
    public void GetPlayerData(Action<bool, LeaderboardPlayerData> callback)
    {
        Call("getPlayer", Args(), (ok, data) =>
        {
            LeaderboardPlayerData row = ok ? Row(data as Dictionary<string, object>) : null;
            callback(row != null, row);
        });
    }

    // The rows at the top of the board and at each tier threshold (a fraction of the board from the top).
    public void GetScoreboardData(List<float> tierThresholds, Action<bool, List<LeaderboardPlayerData>> callback)
    {
        Dictionary<string, object> args = Args();
        List<object> thresholds = new List<object>();
        foreach (float t in tierThresholds ?? new List<float>())
        {
            thresholds.Add((double)t);
        }
        args["thresholds"] = thresholds;
        Call("getScoreboard", args, (ok, data) => callback(ok, ok ? Rows(data) : null));
    }

    // The rows of the given players that have a score, best first.
    public void GetScoresForPlayers(List<string> playerIds, Action<bool, List<LeaderboardPlayerData>> callback)
    {
        Dictionary<string, object> args = Args();
        args["playerIds"] = new List<object>(playerIds ?? new List<string>());
        Call("getScores", args, (ok, data) =>
        {
            List<LeaderboardPlayerData> rows = ok ? Rows(data) : null;
            if (rows != null)
            {
                rows.Sort((a, b) => b.Score.CompareTo(a.Score));
            }
            callback(ok, rows);
        });
    }

    private Dictionary<string, object> Args()
    {
        return new Dictionary<string, object> { { "leaderboard", leaderboardKey }, { "tier", tier } };
    }

    private static void Call(string op, Dictionary<string, object> args, Action<bool, object> done)
    {
        DapiClientV2.Singleton.CallImmediate("LeaderboardsV2." + op, args, response =>
        {
            bool ok = !response.Error && response.Data != null && !response.Data.ContainsKey("error");
            object data = null;
            if (ok)
            {
                response.Data.TryGetValue("data", out data);
            }
            else
            {
                Debug.LogWarning("Leaderboard " + op + " failed: " + (response.ErrorMessage ?? LTUtil.GetOrDefault(response.Data, "message", string.Empty)));
            }
            done(ok, data);
        });
    }

    private static List<LeaderboardPlayerData> Rows(object data)
    {
        List<LeaderboardPlayerData> rows = new List<LeaderboardPlayerData>();
        IList list = data as IList;
        if (list != null)
        {
            foreach (object element in list)
            {
                LeaderboardPlayerData row = Row(element as Dictionary<string, object>);
                if (row != null)
                {
                    rows.Add(row);
                }
            }
        }
        return rows;
    }

    private static LeaderboardPlayerData Row(Dictionary<string, object> d)
    {
        if (d == null)
        {
            return null;
        }
        LeaderboardPlayerData row = new LeaderboardPlayerData();
        row.PlayerId = LTUtil.GetOrDefault(d, "playerId", string.Empty);
        row.Score = LTUtil.GetOrDefault(d, "score", 0L);
        row.Rank = LTUtil.GetOrDefault(d, "rank", 0L);
        row.Extra = LTUtil.GetOrDefault<string>(d, "extra", null);
        return row;
    }
}
