using System.Collections.Generic;
using CYRINO.Dravalin.GuildsModelV2;

namespace CYRINO.Dravalin.GuildsV2
{
    // Guilds on the guild service: create and read them, their attributes (name, description, invite status),
    // their meta data, and meta groups (a meta value holding one entry per key, e.g. per member).
    public static class Guild
    {
        public static void Create(GuildCreateParameters parameters, Callback<CreatedObject<FullGuildDataModel>> cb)
        {
            Dictionary<string, object> args = new Dictionary<string, object>
            {
                { "name", parameters.Name },
                { "description", parameters.Description ?? string.Empty },
                { "meta", parameters.Meta },
                { "inviteStatus", parameters.InviteStatus == GuildInviteStatus.CLOSED ? "CLOSED" : "OPEN" },
            };
            GuildsService.Call("create", args, d => new CreatedObject<FullGuildDataModel> { Object = FullGuildDataModel.FromDict(GuildsService.Dict(d)) }, cb);
        }

        public static void GetWithFullInformation(string guildId, Callback<FullGuildDataModel> cb)
        {
            GuildsService.Call("get", new Dictionary<string, object> { { "guildId", guildId } }, d => FullGuildDataModel.FromDict(GuildsService.Dict(d)), cb);
        }

        internal static KeyValueDataModel Values(object d)
        {
            return new KeyValueDataModel { Data = GuildsService.Dict(d) };
        }

        public static class Attributes
        {
            public static void GetSubset(string guildId, string[] keys, Callback<KeyValueDataModel> cb)
            {
                GuildsService.Call("getAttributes", new Dictionary<string, object> { { "guildId", guildId }, { "keys", new List<string>(keys) } }, Values, cb);
            }

            public static void Put(string guildId, Dictionary<string, object> attributes, Callback<KeyValueDataModel> cb)
            {
                GuildsService.Call("putAttributes", new Dictionary<string, object> { { "guildId", guildId }, { "attributes", attributes } }, Values, cb);
            }
        }

        public static class Meta
        {
            public static void GetSubset(string guildId, string key, Callback<KeyValueDataModel> cb)
            {
                GuildsService.Call("getMeta", new Dictionary<string, object> { { "guildId", guildId }, { "keys", new List<string> { key } } }, Values, cb);
            }

            public static void Put(string guildId, Dictionary<string, object> meta, Callback<KeyValueDataModel> cb)
            {
                GuildsService.Call("putMeta", new Dictionary<string, object> { { "guildId", guildId }, { "meta", meta } }, Values, cb);
            }
        }

        public static class MetaGroup
        {
            public static void Put(string guildId, string group, Dictionary<string, object> values, Callback<KeyValueDataModel> cb)
            {
                GuildsService.Call("putMetaGroup", new Dictionary<string, object> { { "guildId", guildId }, { "group", group }, { "values", values } }, Values, cb);
            }

            public static void Delete(string guildId, string group, string key, Callback<KeyValueDataModel> cb)
            {
                GuildsService.Call("deleteMetaGroup", new Dictionary<string, object> { { "guildId", guildId }, { "group", group }, { "key", key } }, Values, cb);
            }
        }
    }
}
