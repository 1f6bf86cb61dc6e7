using System.Collections.Generic;
using CYRINO.Dravalin.GuildsModelV2;

namespace CYRINO.Dravalin.GuildsV2
{
    // Requests to join a guild and invitations into it. Posting for oneself (null player) asks to join, and joins
    // at once when the guild is open; a leader posting for a requester accepts them.
    public static class Pending
    {
        public static void Get(string guildId, int offset, int limit, bool invites, Callback<GuildPendingUsersDataModel> cb)
        {
            Dictionary<string, object> args = new Dictionary<string, object>
            {
                { "guildId", guildId }, { "offset", offset }, { "limit", limit }, { "invites", invites },
            };
            GuildsService.Call("getPending", args, d => GuildPendingUsersDataModel.FromDict(GuildsService.Dict(d)), cb);
        }

        public static void PostRequestOrInvite(string guildId, string playerId, Callback<KeyValueDataModel> cb)
        {
            GuildsService.Call("postPending", new Dictionary<string, object> { { "guildId", guildId }, { "playerId", playerId } }, Guild.Values, cb);
        }

        public static void DeleteRequestOrInvite(string guildId, string playerId, Callback<KeyValueDataModel> cb)
        {
            GuildsService.Call("deletePending", new Dictionary<string, object> { { "guildId", guildId }, { "playerId", playerId } }, Guild.Values, cb);
        }
    }
}
