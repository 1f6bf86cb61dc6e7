using System;
using System.Collections.Generic;
using CYRINO.Dravalin.LeaderboardsV2Model;

// An event with a leaderboard of the players' event points.
public interface IEventLeaderboard
{
    void SetScore(long newScore, Action<bool> callback);
    void GetCardinality(Action<bool, long> callback);
    void GetPlayerData(Action<bool, LeaderboardPlayerData> callback);
    void GetScoreboard(Action<bool, List<LeaderboardPlayerData>> callback);
    void GetScoresFromFriends(Action<bool, List<LeaderboardPlayerData>> callback);
}
