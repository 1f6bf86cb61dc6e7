using System.Collections.Generic;
using CYRINO.Dravalin.GuildsModelV2;

namespace CYRINO.Dravalin.GuildsV2
{
    // The player's side of the guild service; a null player id means the player of the session.
    public static class Player
    {
        public static void Get(string playerId, Callback<PlayerDataModel> cb)
        {
            GuildsService.Call("getPlayer", new Dictionary<string, object> { { "playerId", playerId } }, d => PlayerDataModel.FromDict(GuildsService.Dict(d)), cb);
        }

        // Opens the player's guild session; fails with NotInGuild when the player is in no guild.
        public static void Start(string playerId, Callback<PlayerStartDataModel> cb)
        {
            GuildsService.Call("startPlayer", new Dictionary<string, object> { { "playerId", playerId } },
                d => new PlayerStartDataModel { FullGuild = FullGuildDataModel.FromDict(GuildsService.Dict(d).GetDictionary("fullGuild")) }, cb);
        }

        public static class Currencies
        {
            // Sets the player's currencies (stars, knights donated), in the guild when guildId is given.
            public static void Put(string playerId, string guildId, Dictionary<string, object> currencies, Callback<KeyValueDataModel> cb)
            {
                Dictionary<string, object> args = new Dictionary<string, object>
                {
                    { "playerId", playerId }, { "guildId", guildId }, { "currencies", currencies },
                };
                GuildsService.Call("putPlayerCurrencies", args, Guild.Values, cb);
            }
        }
    }
}
