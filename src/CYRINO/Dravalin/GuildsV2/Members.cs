using System.Collections.Generic;
using CYRINO.Dravalin.GuildsModelV2;

namespace CYRINO.Dravalin.GuildsV2
{
    // A guild's members and their roles; a null player id means the player of the session.
    public static class Members
    {
        public static void Get(string guildId, Callback<GuildMembersDataModel> cb)
        {
            GuildsService.Call("getMembers", new Dictionary<string, object> { { "guildId", guildId } }, d => GuildMembersDataModel.FromDict(GuildsService.Dict(d)), cb);
        }

        public static void AddRole(string guildId, string playerId, string role, Callback<KeyValueDataModel> cb)
        {
            GuildsService.Call("addRole", new Dictionary<string, object> { { "guildId", guildId }, { "playerId", playerId }, { "role", role } }, Guild.Values, cb);
        }

        public static void RemoveRole(string guildId, string playerId, string role, Callback<KeyValueDataModel> cb)
        {
            GuildsService.Call("removeRole", new Dictionary<string, object> { { "guildId", guildId }, { "playerId", playerId }, { "role", role } }, Guild.Values, cb);
        }

        public static void RemovePlayerFromGuild(string guildId, string playerId, Callback<KeyValueDataModel> cb)
        {
            GuildsService.Call("removeMember", new Dictionary<string, object> { { "guildId", guildId }, { "playerId", playerId } }, Guild.Values, cb);
        }
    }
}
