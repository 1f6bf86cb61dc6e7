namespace CYRINO.Dravalin.LeaderboardsV2Model
{
    // One row of a leaderboard: the player, their score, their rank (0 = first) and the JSON extra data of the event.
    public class LeaderboardPlayerData
    {
        public string PlayerId = string.Empty;
        public long Score;
        public long Rank;
        public string Extra;
    }
}
